/*
 * The tests walk the screens that follow a run, from CompleteMissionsScene to PointsAnimationScene
 * to ScoreScene, by sending the screens' own button messages and letting game time pass with
 * Engine.Run so that transitions finish. Menu starts the game anew at the Main scene. EndRun
 * replaces a real run with results written straight into RewardTracker before FinishSession books
 * them. Assertions read the handlers' labels and fields together with PlayerSaveUtil and
 * MissionTracker, so they check both what is shown and what is kept. The coin figures add up from
 * a wallet of 100 before the run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRuntime;

// The screens after a run: missions, the points replay and the score screen, after a run started
// from the Main scene and ended by the game's own game over.
public class AfterRunTests
{
    // The menu of a new start (the missions screen tutorial already seen), with Main's trackers
    // and missions.
    static void Menu()
    {
        GameRuntime.Start();
        // Written before Main is loaded, so Main finds the tutorial already seen from its first
        // frame.
        PlayerPrefs.SetInt("FirstMissionScreen", 0);
        Engine.Load("Main");
        Engine.Step();
    }

    // A run started from the menu and ended at once with these results (kills at the given
    // meters) by the game over that giving up the revive calls; it books them and goes on to
    // the missions screen.
    static void EndRun(float distance, float points, int coins, params float[] kills)
    {
        // TapToStart and one frame start the run; the results are then set on RewardTracker rather
        // than played.
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        Engine.Step();
        RewardTracker rewards = RewardTracker.Instance;
        // Each kill is booked at its distance in meters; the other two arguments are the same for
        // every kill.
        foreach (float meters in kills) rewards.AddBodyCount(meters, 0, 10);
        rewards.DistanceRan = distance;
        rewards.TotalPoints = points;
        rewards.AmountOfCoinGained = coins;
        GameManager.Instance.FinishSession();
        // Two seconds let the move to the missions screen finish before the caller acts on it.
        Engine.Run(2f);
    }

    static MissionInfoHandler[] Rows() { return Find<MissionsScreenHandler>().MissionInfoInstances.Cast<MissionInfoHandler>().ToArray(); }

    /// <summary>
    /// The level number and both multiplier labels joined by spaces, as in "Level 1 x2 x3" before
    /// the level up.
    /// </summary>
    static string Level(MissionsScreenHandler handler)
    {
        return handler._currentLevel.text + " " + handler._currentMultiplierLabel.text + " " + handler._nextMultiplierLabel.text;
    }

    [Fact]
    public void ADeathShowsTheRunsMissionsTheXpBarLevelsUpAndNewMissionsComeIn()
    {
        Menu();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        // A real run lasts until the hero dies, with 30 as RunUntil's limit; 2.5 more seconds
        // bring up the revive screen, where giving up ends the session.
        RunUntil(() => GameManager.Instance.Hero.Dead, 30);
        Engine.Run(2.5f);
        GameManager.Instance._reviveScreen.GetComponent<ReviveScreenHandler>().GameOverPressed();
        Engine.Run(2f);

        Assert.Equal("CompleteMissionsScene", Application.loadedLevelName);
        var rows = Rows();
        // Rows keep the missions' order; the run mission, at index 1, is the one this run
        // completed.
        Assert.Equal(new[] { "Kill 5 zombies", "Run 100 m", "Collect 20 coins" }, rows.Select(r => r._missionDescription.text));
        Assert.True(rows[1].Info.IsCompleted);
        var handler = Find<MissionsScreenHandler>();
        Assert.Equal("Level 1 x2 x3", Level(handler));
        Assert.InRange(handler._progressBar.fillAmount, 0.1f, 0.9f);

        // Five seconds let the XP bar reach level 2, which raises both multipliers by one, and let
        // the completed mission be replaced in its own row.
        Engine.Run(5f);

        Assert.Equal("Level 2 x3 x4", Level(handler));
        Assert.DoesNotContain(rows, r => r.Info.IsCompleted);
        Assert.Equal("Use a head start", rows[1]._missionDescription.text);
        Assert.True(rows[1]._bottomBarNotComplete.activeSelf);
        Assert.False(rows[1]._bottomBarComplete.activeSelf, "the new mission's row shows one bar");
        Assert.Equal(new[] { "CollectCoins", "KillZombies", "UseHeadStart" }, MissionTracker.Instance.CurrentMissions.Select(m => m.MissionID).OrderBy(s => s));
        handler.SendMessage("Skip");
        Engine.Run(2f);
        Assert.Equal("PointsAnimationScene", Application.loadedLevelName);

        // Main loaded again (its tracker a copy) leaves the missions' places as they are.
        Engine.Load("Main");
        Engine.Step();
        Assert.Equal(new[] { 1, 2, 3 }, MissionTracker.Instance.CurrentMissions.Select(m => m.Indice).OrderBy(i => i));
    }

    [Fact]
    public void ReplayRollsToTheDistanceAndSkipToScorePaysTheMilestones()
    {
        Menu();
        // 1200 m, 300 points and 40 coins, with kills at 100, 400 and 900 m.
        EndRun(1200, 300, 40, 100, 400, 900);
        Find<MissionsScreenHandler>().SendMessage("Skip");
        Engine.Run(2f);
        Assert.Equal("PointsAnimationScene", Application.loadedLevelName);

        // Six seconds let the replay roll the road through the whole 1200 m.
        Engine.Run(6f);

        var replay = Find<PointsAnimationScreenHandler>();
        Assert.Equal(1200f, replay._roadController.DistanceRanSimulated, 0);
        Assert.Equal("1,200 m", replay._playerWalkedDistanceLabel.text);
        // The replay consumes the booked kills, leaving one ZombieHeadUIController and 190 coins:
        // the run's 40 plus 150 from the milestones.
        Assert.Empty(RewardTracker.Instance.ZombieDeathsInfo);
        Assert.Single(Object.FindObjectsOfType(typeof(ZombieHeadUIController)));
        Assert.Equal("190", replay._playerCoinsGatheredLabel.text);
        Assert.True(replay._newRecord.enabled);

        replay.SendMessage("SkipToScore");
        Engine.Run(2f);

        Assert.Equal("ScoreScene", Application.loadedLevelName);
        // 100 + 40 + 150 = 290, the figure the score screen shows; the points are 1200 m plus 300,
        // which is 1,500.
        Assert.Equal(100 + 40 + 150, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.Equal(190, RewardTracker.Instance.AmountOfCoinGained);
        Assert.Equal("290", Find<ScoreScreenHandler>()._playerCurrency.text);
        Assert.Equal("190", Find<ScoreScreenHandler>()._coinsCollected.text);
        Assert.Equal("1,500 pts", Find<ScoreScreenHandler>()._pointsMade.text);
    }

    [Fact]
    public void TheNewRecordIsSavedAsTheScoreScreenRoundsTheRun()
    {
        Menu();
        EndRun(120.6f, 40, 0);
        Find<MissionsScreenHandler>().SendMessage("Skip");
        Engine.Run(2f);
        Find<PointsAnimationScreenHandler>().SendMessage("SkipToScore");
        Engine.Run(2f);
        // 120.6 m plus 40 points is 160.6, shown as 161 on the score screen and as the new best.
        Assert.Equal("161 pts", Find<ScoreScreenHandler>()._pointsMade.text);
        Assert.Equal("161 pts", Find<SceneNumberSetup>()._bestScore.text);
    }

    [Fact]
    public void SkippingAMissionPaysItsCostOrAsksForCoins()
    {
        Menu();
        // 150 coins is enough for one skip at 100 but not for a second.
        PlayerSaveUtil.Instance.Wallet.PlayerCurrency = 150;
        Find<MainScreenHandler>().SendMessage("OpenMissionsScreen");
        Engine.Run(3f);
        var coins = Rows().Single(r => r.Info.MissionID == "CollectCoins");
        var kills = Rows().Single(r => r.Info.MissionID == "KillZombies");

        // Skipping CollectCoins costs 100 and gives 100 XP. While its row is being replaced, the
        // other rows' colliders are off, so those rows cannot be clicked.
        coins.SendMessage("CompleteMissionClicked");
        Engine.Step();

        Assert.Equal(50, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.Equal(100, PlayerSaveUtil.Instance.PlayerXp);
        Assert.Contains(MissionTracker.Instance.CompletedMissions.Cast<MissionInfo>(), m => m.MissionID == "CollectCoins");
        Assert.False(kills.GetComponentInChildren<BoxCollider>().enabled);

        // After eight seconds the row holds its new mission and the other rows take clicks again.
        Engine.Run(8f);

        Assert.Equal("UseHeadStart", coins.Info.MissionID);
        Assert.True(kills.GetComponentInChildren<BoxCollider>().enabled);
        // With 50 coins left, the second skip pays nothing and leaves the mission open.
        kills.SendMessage("CompleteMissionClicked");
        Engine.Step();
        Assert.Equal(50, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.False(kills.Info.IsCompleted);
    }

    [Fact]
    public void ScoreScreenShowsTheRunAndTheRecordAndPaysTheExtraReward()
    {
        Menu();
        EndRun(1200, 300, 40);
        // ScoreScene is loaded straight from the missions screen, so no replay pays anything and
        // the wallet holds 100 + 40 before the extra 50.
        Engine.Load("ScoreScene");
        Engine.Run(1f);

        var numbers = Find<SceneNumberSetup>();
        // Level 1 with multiplier 2, and the run's 1,500 points as the best score.
        Assert.Equal(new[] { "1", "2", "1,500 pts" }, new[] { numbers._level.text, numbers._multiplier.text, numbers._bestScore.text });
        Assert.True(numbers._bestScore.gameObject.activeSelf);
        var heroes = Find<ScoreScreenHeroAnim>();
        // Only the Girl hero is shown, cheering, and the record sign is up because 1,500 beats the
        // old record.
        Assert.Equal(new[] { "Girl" }, heroes._heroes.Where(h => h.activeSelf).Select(h => h.name));
        Assert.True(heroes._heroes[0].GetComponent<Animation>().IsPlaying("UIcheer"));
        Assert.True(heroes._recordObject.activeSelf);

        var score = Find<ScoreScreenHandler>();
        Assert.True(score._extraRewardsButton[0].activeSelf);
        score.SendMessage("ExtraRewardsClicked");
        Engine.Run(1f);
        Assert.Equal(100 + 40 + 50, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.False(score._extraRewardsButton[0].activeSelf);
    }

    [Fact]
    public void ARunBelowTheRecordPlaysNoRecordSequenceAndNoCheer()
    {
        Menu();
        // A record of 5000, which the run's 1,500 cannot beat.
        PlayerSaveUtil.Instance.PlayerBestRecord = 5000;
        EndRun(1200, 300, 0);
        Engine.Load("PointsAnimationScene");
        // The scene is loaded directly, so the replay is started by sending the transition's
        // finished message by hand.
        CameraTransitionController.Instance().SendMessage("TransitionOutFinished");
        Engine.Run(6f);
        Assert.False(Find<PointsAnimationScreenHandler>()._newRecord.enabled);

        Engine.Load("ScoreScene");
        Engine.Run(1f);

        var heroes = Find<ScoreScreenHeroAnim>();
        // Below the record the hero does not animate, and the best score label keeps 5,000.
        Assert.False(heroes._heroes[0].GetComponent<Animation>().isPlaying);
        Assert.False(heroes._recordObject.activeSelf);
        Assert.Equal("5,000 pts", Find<SceneNumberSetup>()._bestScore.text);
    }

    [Fact]
    public void MissionsOpenFromTheMenuAndTheBackKeyReturns()
    {
        Menu();
        Find<MainScreenHandler>().SendMessage("OpenMissionsScreen");
        Engine.Run(2f);
        Assert.Equal("CompleteMissionsScene", Application.loadedLevelName);
        var handler = Find<MissionsScreenHandler>();
        // Opened from the menu, the screen offers close and not back; the back key still returns
        // to Main.
        Assert.True(handler._buttonClose.activeSelf);
        Assert.False(handler._buttonBack.activeSelf);

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(2f);

        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void LeavingTheMissionsScreenAtOnceStillReplacesEveryCompletedMission()
    {
        Menu();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        // Invulnerable, so the run lasts until two missions complete, with 40 as RunUntil's limit.
        GameManager.Instance.Hero.SetInvulnerable(1000);
        RunUntil(() => RewardTracker.Instance.MissisonsCompletedThisRun.Count == 2, 40);
        Assert.Equal(2, RewardTracker.Instance.MissisonsCompletedThisRun.Count);
        GameManager.Instance.FinishSession();
        Engine.Run(2f);

        // Skipped at once, before the replacement could play out; all three mission places are
        // still filled afterwards.
        Find<MissionsScreenHandler>().SendMessage("Skip");
        Engine.Run(2f);

        Assert.Equal("PointsAnimationScene", Application.loadedLevelName);
        Assert.Equal(new[] { 1, 2, 3 }, MissionTracker.Instance.CurrentMissions.Select(m => m.Indice).OrderBy(i => i));
    }
}
