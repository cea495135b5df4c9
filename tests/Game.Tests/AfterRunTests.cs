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
        PlayerPrefs.SetInt("FirstMissionScreen", 0);
        LocaleManager.LoadDatabase();
        CameraTransitionController.Instance();
        AdsManager.Instance.ToString();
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
        Assert.True(replay._newRecord.enabled);

        replay.SendMessage("SkipToScore");
        Engine.Run(2f);

        Assert.Equal("ScoreScene", Application.loadedLevelName);
        Assert.Equal(100 + 40 + 150, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.Equal(190, RewardTracker.Instance.AmountOfCoinGained);
        Assert.Equal("290", Find<ScoreScreenHandler>()._playerCurrency.text);
        Assert.Equal("190", Find<ScoreScreenHandler>()._coinsCollected.text);
        Assert.Equal("1,500 pts", Find<ScoreScreenHandler>()._pointsMade.text);
    }

    [Fact]
    public void SkippingAMissionPaysItsCostOrAsksForCoins()
    {
        GameRuntime.Start();
        Trackers();
        PlayerSaveUtil.Instance.Wallet.PlayerCurrency = 200;
        Engine.Load("CompleteMissionsScene");
        Engine.Run(2f);
        var coins = Rows().Single(r => r.Info.MissionID == "EasyCoins50");
        var kills = Rows().Single(r => r.Info.MissionID == "EasyKill20");

        coins.SendMessage("CompleteMissionClicked");
        Engine.Step();

        Assert.Equal(50, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.Equal(60, PlayerSaveUtil.Instance.PlayerXp);
        Assert.Contains(MissionTracker.Instance.CompletedMissions.Cast<MissionInfo>(), m => m.MissionID == "EasyCoins50");
        Assert.False(kills.GetComponentInChildren<BoxCollider>().enabled);

        Engine.Run(4f);

        Assert.Equal("MediumRun2000", coins.Info.MissionID);
        Assert.True(kills.GetComponentInChildren<BoxCollider>().enabled);
        kills.SendMessage("CompleteMissionClicked");
        Engine.Step();
        Assert.Equal(50, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.False(kills.Info.IsCompleted);
    }

    [Fact]
    public void ScoreScreenShowsTheRunAndTheRecordAndRestartsARun()
    {
        GameRuntime.Start();
        Trackers();
        EndRun(1200, 300, 40);
        Engine.Load("ScoreScene");
        Engine.Run(1f);

        var numbers = Find<SceneNumberSetup>();
        Assert.Equal(new[] { "1", "2", "1,500 pts" }, new[] { numbers._level.text, numbers._multiplier.text, numbers._bestScore.text });
        Assert.True(numbers._bestScore.gameObject.activeSelf);
        var heroes = Find<ScoreScreenHeroAnim>();
        Assert.Equal(new[] { "Girl" }, heroes._heroes.Where(h => h.activeSelf).Select(h => h.name));
        Assert.True(heroes._heroes[0].GetComponent<Animation>().IsPlaying("UIcheer"));
        Assert.True(heroes._recordObject.activeSelf);

        var score = Find<ScoreScreenHandler>();
        Assert.True(score._extraRewardsButton[0].activeSelf);
        score.SendMessage("ExtraRewardsClicked");
        Engine.Run(1f);
        Assert.Equal(100 + 40 + 50, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.False(score._extraRewardsButton[0].activeSelf);

        score.SendMessage("RestartGame");
        Engine.Run(2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.True(ScreenFlowRecorder.Instance.StartGameAutomaticly);
    }

    [Fact]
    public void CrossingAnXpThresholdRaisesTheLevelAndMultipliers()
    {
        GameRuntime.Start();
        Trackers();
        PlayerSaveUtil.Instance.PlayerXp = 90;
        EndRun(800, 0, 0, "EasyRun500");
        Engine.Load("CompleteMissionsScene");
        Engine.Step();
        var handler = Find<MissionsScreenHandler>();
        Assert.Equal("Level 1 x2 x3", handler._currentLevel.text + " " + handler._currentMultiplierLabel.text + " " + handler._nextMultiplierLabel.text);

        Engine.Run(5f);

        Assert.Equal("Level 2 x3 x4", handler._currentLevel.text + " " + handler._currentMultiplierLabel.text + " " + handler._nextMultiplierLabel.text);
        Assert.Equal(0f, handler._progressBar.fillAmount);
        handler.SendMessage("Skip");
        Engine.Run(2f);
        Assert.Equal("PointsAnimationScene", Application.loadedLevelName);
    }

    [Fact]
    public void ARunBelowTheRecordPlaysNoRecordSequenceAndNoCheer()
    {
        GameRuntime.Start();
        Trackers();
        PlayerSaveUtil.Instance.PlayerBestRecord = 5000;
        EndRun(1200, 300, 0);
        Engine.Load("PointsAnimationScene");
        CameraTransitionController.Instance().SendMessage("TransitionOutFinished");
        Engine.Run(6f);
        Assert.False(Find<PointsAnimationScreenHandler>()._newRecord.enabled);

        Engine.Load("ScoreScene");
        Engine.Run(1f);

        var heroes = Find<ScoreScreenHeroAnim>();
        Assert.False(heroes._heroes[0].GetComponent<Animation>().isPlaying);
        Assert.False(heroes._recordObject.activeSelf);
        Assert.Equal("5,000 pts", Find<SceneNumberSetup>()._bestScore.text);
    }

    [Fact]
    public void MissionsOpenFromTheMenuAndTheBackKeyReturns()
    {
        GameRuntime.Start();
        Trackers();
        Engine.Load("Main");
        Engine.Run(1f);
        Find<MainScreenHandler>().SendMessage("OpenMissionsScreen");
        Engine.Run(2f);
        Assert.Equal("CompleteMissionsScene", Application.loadedLevelName);
        var handler = Find<MissionsScreenHandler>();
        Assert.True(handler._buttonClose.activeSelf);
        Assert.False(handler._buttonBack.activeSelf);

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(2f);

        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void LeavingTheMissionsScreenAtOnceStillReplacesEveryCompletedMission()
    {
        GameRuntime.Start();
        Trackers();
        EndRun(800, 0, 0, "EasyRun500", "EasyCoins50");
        Engine.Load("CompleteMissionsScene");
        Engine.Step();

        Find<MissionsScreenHandler>().SendMessage("Skip");
        Engine.Run(2f);

        Assert.Equal("PointsAnimationScene", Application.loadedLevelName);
        Assert.Equal(new[] { 1, 2, 3 }, MissionTracker.Instance.CurrentMissions.Select(m => m.Indice).OrderBy(i => i));
    }
}
