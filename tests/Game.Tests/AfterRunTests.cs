using System.Linq;
using UnityEngine;
using Xunit;

// The screens after a run: missions, the points replay and the score screen. The run itself is not
// played: each test leaves the trackers and the save as a finished run leaves them.
public class AfterRunTests
{
    // What Main leaves: the language, the doors and the persistent trackers (with the missions of
    // Resources/Missions).
    static MissionTracker Trackers()
    {
        LocaleManager.LoadDatabase();
        CameraTransitionController.Instance();
        Object.Instantiate(Resources.Load("Sounds/SoundController"));
        Engine.Step();
        new GameObject("RewardTracker").AddComponent<RewardTracker>();
        var go = new GameObject("MissionTracker");
        go.SetActive(false);
        var tracker = go.AddComponent<MissionTracker>();
        tracker._moreMissionCommingSoon = (MissionInfo)Resources.Load("Missions/MoreMissionsSoon");
        tracker._easyMissions = new[] { "EasyRun500", "EasyCoins50", "EasyKill20" }.Select(n => (MissionInfo)Resources.Load("Missions/" + n)).ToArray();
        tracker._mediumMissions = new[] { (MissionInfo)Resources.Load("Missions/MediumRun2000") };
        tracker._hardMissions = new MissionInfo[0];
        go.SetActive(true);
        tracker.InitTracker();
        return tracker;
    }

    // What the game over leaves: the missions completed in the run moved out of the current ones,
    // their XP added, the coins paid and the record raised.
    static void EndRun(float distance, float points, int coins, params string[] completed)
    {
        var rewards = RewardTracker.Instance;
        var save = PlayerSaveUtil.Instance;
        foreach (var mission in MissionTracker.Instance.CurrentMissions.Where(m => completed.Contains(m.MissionID)))
        {
            mission.IsCompleted = true;
            rewards.AddMissionComplete(mission);
        }
        rewards.DistanceRan = distance;
        rewards.TotalPoints = points;
        rewards.AmountOfCoinGained = coins;
        rewards.XpBeforeMissions = save.PlayerXp;
        foreach (MissionInfo mission in rewards.MissisonsCompletedThisRun) save.PlayerXp += mission.Xp;
        MissionTracker.Instance.ProcessCompletedMissionsOnRun();
        save.Wallet.PlayerCurrency += coins;
        rewards.RecordPointsBeforeThisRun = save.PlayerBestRecord;
        if (distance + points > save.PlayerBestRecord)
        {
            save.PlayerBestRecord = (int)(distance + points);
            rewards.NewRecord = true;
        }
    }

    static T Find<T>() where T : Component { return (T)Object.FindObjectOfType(typeof(T)); }

    static MissionInfoHandler[] Rows() { return Find<MissionsScreenHandler>().MissionInfoInstances.Cast<MissionInfoHandler>().ToArray(); }

    [Fact]
    public void MissionsScreenShowsTheRunsMissionsAndDraftsNewOnes()
    {
        GameRuntime.Start();
        Trackers();
        EndRun(800, 200, 30, "EasyRun500");
        Engine.Load("CompleteMissionsScene");
        Engine.Step();

        var rows = Rows();
        Assert.Equal(3, rows.Length);
        Assert.Equal("Run 500 m in one run", rows[0]._missionDescription.text);
        var handler = Find<MissionsScreenHandler>();
        Assert.Equal("Level 1", handler._currentLevel.text);
        Assert.Equal("x2", handler._currentMultiplierLabel.text);
        Assert.Equal(0f, handler._progressBar.fillAmount);

        Engine.Run(4f);

        Assert.Equal(0.34f, handler._progressBar.fillAmount, 2);
        Assert.DoesNotContain(rows, r => r.Info.IsCompleted);
        Assert.Equal(new[] { "EasyCoins50", "EasyKill20", "MediumRun2000" }, MissionTracker.Instance.CurrentMissions.Select(m => m.MissionID).OrderBy(s => s));
        Assert.Contains(rows, r => r.Info.MissionID == "MediumRun2000" && r._missionDescription.text == "Run 2000 m in one run");
    }

    [Fact]
    public void ReplayRollsToTheDistanceAndSkipToScorePaysTheMilestones()
    {
        GameRuntime.Start();
        Trackers();
        foreach (float meters in new[] { 100f, 400f, 900f }) RewardTracker.Instance.AddBodyCount(meters, 0, 10);
        EndRun(1200, 300, 40);
        Engine.Load("CompleteMissionsScene");
        Engine.Step();
        Find<MissionsScreenHandler>().SendMessage("Skip");
        Engine.Run(2f);
        Assert.Equal("PointsAnimationScene", Application.loadedLevelName);

        Engine.Run(6f);

        var replay = Find<PointsAnimationScreenHandler>();
        Assert.Equal(1200f, replay._roadController.DistanceRanSimulated, 0);
        Assert.Equal("1,200 m", replay._playerWalkedDistanceLabel.text);
        Assert.Empty(RewardTracker.Instance.ZombieDeathsInfo);
        Assert.Single(Object.FindObjectsOfType(typeof(ZombieHeadUIController)));
        Assert.Equal("190", replay._playerCoinsGatheredLabel.text);

        replay.SendMessage("SkipToScore");
        Engine.Run(2f);

        Assert.Equal("ScoreScene", Application.loadedLevelName);
        Assert.Equal(100 + 40 + 150, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.Equal(190, RewardTracker.Instance.AmountOfCoinGained);
        Assert.Equal("290", Find<ScoreScreenHandler>()._playerCurrency.text);
        Assert.Equal("190", Find<ScoreScreenHandler>()._coinsCollected.text);
        Assert.Equal("1,500 pts", Find<ScoreScreenHandler>()._pointsMade.text);
    }
}
