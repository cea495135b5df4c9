/*
 * Follows the Gold Digger from its visit schedule on Main into the GoldDigger scene and through
 * its timed run. Visits are driven by server times handed to DailyRewardsManager: the first arms a
 * visit 48 h ahead in PlayerSaveUtil.GoldDiggerTimmer, and a later time within six hours after
 * that makes the digger active. EnterRun chains those steps and the banner click, so each run test
 * begins with the game already running. During the run the session tracker holds the clock counted
 * against 60 seconds and the coin count, and the result screen banks the coins into the wallet.
 */
using System;
using UnityEngine;
using Xunit;
using static GameRuntime;

// The Gold Digger: its visits and the menu banner, the timed run in the GoldDigger scene, its pause,
// result screen and revive by video.
public class GoldDiggerTests
{
    static readonly DateTime T = new DateTime(2026, 5, 1, 10, 0, 0);
    static GoldDiggerManager Digger { get { return GoldDiggerManager.Instance; } }
    static GameGoldDiggerManager Run { get { return GameGoldDiggerManager.Instance; } }
    static GameGoldDiggerSessionTracker Tracker { get { return GameGoldDiggerSessionTracker.Instance; } }
    static int Wallet { get { return PlayerSaveUtil.Instance.Wallet.PlayerCurrency; } }

    static GameObject Button { get { return Find("GoldDiggerButton"); } }

    // A visit (the first server time arms it two days ahead, the next is an hour into it), then the
    // banner's button into the running game, as the program gets there.
    static void EnterRun()
    {
        GameRuntime.Start("Main");
        Engine.Step();
        DailyRewardsManager.Instance.SetNewServerTime(T);
        // The first time armed the timer; one hour past it the visit is active and the banner's
        // button is shown.
        DailyRewardsManager.Instance.SetNewServerTime(PlayerSaveUtil.Instance.GoldDiggerTimmer.AddHours(1));
        Engine.Run(0.5f);
        Button.SendMessage("OnClick");
        // Waits up to 5 s for the scene change; the extra Step lets the new scene start its run.
        RunUntil(() => Application.loadedLevelName == "GoldDigger", 5);
        Engine.Step();
        Assert.True(Run.IsGameRunning());
    }

    static GamegoldDiggerResultScreenManager Results()
    {
        return Run._resultScreen;
    }

    [Fact]
    public void VisitShowsTheBannerAndItsClickReleasesItIntoTheRun()
    {
        GameRuntime.Start("Main");
        Engine.Step();
        var banner = Find<GoldDiggerBannerController>();
        int arrived = 0, released = 0;
        Digger.GoldDiggerAquired += () => arrived++;
        Digger.GoldDiggerReleased += () => released++;

        DailyRewardsManager.Instance.SetNewServerTime(T);
        Engine.Step();
        DateTime next = PlayerSaveUtil.Instance.GoldDiggerTimmer;
        // The first server time arms the visit 48 h ahead, and until then the banner's label and
        // button stay hidden.
        Assert.InRange((next - T).TotalHours, 47.99, 48.01);
        Assert.False(banner._timeLabel.gameObject.activeSelf);
        Assert.False(Button.activeInHierarchy);

        DailyRewardsManager.Instance.SetNewServerTime(next.AddHours(1));
        Engine.Run(0.5f);
        Assert.Equal(1, arrived);
        Assert.True(Digger.GoldDiggerActive);
        Assert.True(banner._timeLabel.gameObject.activeSelf);
        // The visit lasts six hours from the armed time, so one hour in the label shows 4h:59m and
        // some seconds left.
        Assert.StartsWith("Ends in 4h:59m:", banner._timeLabel.text);

        int reminder = PlayerSaveUtil.Instance.Notification1;
        Button.SendMessage("OnClick");
        Assert.Equal(1, released);
        Assert.False(Digger.GoldDiggerActive);
        Assert.False(banner._timeLabel.gameObject.activeSelf);
        // Releasing rearms 48 h from the release time, which was one hour after next, so 49 h past
        // next.
        Assert.InRange((PlayerSaveUtil.Instance.GoldDiggerTimmer - next).TotalHours, 48.99, 49.01);
        Assert.NotEqual(reminder, PlayerSaveUtil.Instance.Notification1);

        Engine.Run(3);
        Assert.Equal("GoldDigger", Application.loadedLevelName);
        // The click then loads GoldDigger, and the arrival event did not fire a second time.
        Assert.Equal(1, arrived);
    }

    [Fact]
    public void TheVisitLastsFromJustAfterItsArrivalToTheEndOfItsHoursAndIsThenRearmed()
    {
        GameRuntime.Start();
        PlayerSaveUtil.Instance.GoldDiggerTimmer = T;
        // Each probe sets the server time directly, checks, releases when active and resets the
        // timer to T, so every probe starts from the same arming.
        Func<double, bool> activeAt = seconds =>
        {
            DailyRewardsManager.Instance.ServerTime = T.AddSeconds(seconds);
            Digger.CheckGoldDiggerAvaliability();
            bool active = Digger.GoldDiggerActive;
            if (active) Digger.ReleaseGoldDigger();
            PlayerSaveUtil.Instance.GoldDiggerTimmer = T;
            return active;
        };

        Assert.False(activeAt(0));
        Assert.True(activeAt(1));
        Assert.True(activeAt(6 * 3600 - 1));
        // Active from 1 s after the armed time up to 6 h minus 1 s; at exactly 0 and at exactly 6
        // h it is not.
        Assert.False(activeAt(6 * 3600));

        DailyRewardsManager.Instance.ServerTime = T.AddHours(6).AddSeconds(1);
        Digger.CheckGoldDiggerAvaliability();
        // Past the window with no release, the check rearms two days after the current server time
        // and stays inactive.
        Assert.Equal(T.AddHours(6).AddSeconds(1).AddDays(2), PlayerSaveUtil.Instance.GoldDiggerTimmer);
        Assert.False(Digger.GoldDiggerActive);
    }

    [Fact]
    public void TimedRunCountsCoinsRevivesOnceByVideoAndBanksTheResultOnce()
    {
        EnterRun();
        int wallet = Wallet;
        Engine.Run(5);
        var hud = Find<GoldDiggerHudHandler>()._labelsHandler;
        // The run's hero is the one the shared wrapper hands out, so code going through the
        // wrapper reaches this hero.
        Assert.Same(Run.Hero, GameManagerWrapper.Instance.GetHero());
        Assert.True(Tracker.CoinQuantity > 0, "coins in the middle lane are collected");
        Assert.Equal(Tracker.CoinQuantity.ToString(), hud.CoinLabel.text);
        // The HUD may read the clock a frame before the tracker moves it.
        Assert.InRange(int.Parse(hud.PointLabel.text), (int)(60 - Tracker.Timer), (int)(60 - Tracker.Timer + Engine.FrameTime));

        // Time up: the video is shown and completed, and the run goes on for the restart time.
        RunUntil(() => Tracker.MatchTotalTime == 5, 60);
        // Once the tracker's total time is 5 the revive has happened: the timer starts over near
        // 0, time runs at normal speed and no coins are banked yet.
        Engine.Step();
        Assert.True(Run.IsGameRunning());
        Assert.InRange(Tracker.Timer, 0, 0.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Results().gameObject.activeSelf);
        Assert.Equal(wallet, Wallet);

        // The second time up is not revived: the results come, banked once.
        RunUntil(() => Results().gameObject.activeSelf, 6);
        // The extra second checks that nothing more is paid: coins appear as collected and total
        // with a time bonus of 0, and the wallet rises by them once.
        Engine.Run(1);
        Assert.False(Run.IsGameRunning());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Tracker.CoinQuantity.ToString(), Results()._collected.text);
        Assert.Equal("0", Results()._timeBonus.text);
        Assert.Equal(Tracker.CoinQuantity.ToString(), Results()._total.text);
        Assert.Equal(wallet + Tracker.CoinQuantity, Wallet);
    }

    [Fact]
    public void KillingTheGoldDiggerWinsTheSecondsLeftAsBonusAndQueuesTheRewardVideo()
    {
        EnterRun();
        int wallet = Wallet;
        var digger = Find<GoldDiggerTarget>().GetComponent<DestructableObjectBehavior>();
        // The touch steers the hero, and the run waits up to 10 s for the digger to stop being
        // hittable.
        Engine.Touch(200, 240, 10);
        RunUntil(() => !digger.Hittable, 10);
        Assert.False(digger.Hittable, "steered to its lane, the guns kill it");
        Assert.False(Tracker.Running);
        // Seconds left are truncated: with the timer at 17.6, 60 − 17.6 = 42.4 gives 42, later
        // worth 420 coins.
        int secondsLeft = (int)(60 - Tracker.Timer);

        // The results are not shown within 1.5 s of the kill but appear within the following
        // second.
        Engine.Run(1.5f);
        Assert.False(Results().gameObject.activeSelf);
        RunUntil(() => Results().gameObject.activeSelf, 1);
        // Total is the collected coins plus ten per second left, and that total is exactly what
        // the wallet gains.
        int total = int.Parse(Results()._collected.text) + secondsLeft * 10;
        Assert.Equal((secondsLeft * 10).ToString(), Results()._timeBonus.text);
        Assert.Equal(total.ToString(), Results()._total.text);
        Assert.Equal(wallet + total, Wallet);

        // No revive after a kill: the reward video plays on the way back, and pays its own coins.
        Results().gameObject.SendMessage("BackToMainScreen");
        Engine.Run(3);
        Assert.Equal("Main", Application.loadedLevelName);
        // The reward video on the way back pays 200 more coins on top of the banked total.
        Assert.Equal(wallet + total + 200, Wallet);
    }

    [Fact]
    public void PauseFreezesTheRunAndThePauseScreenResumesIt()
    {
        EnterRun();
        Engine.Run(1);
        var pause = Find<GoldDiggerHudHandler>()._pauseScreen;
        Find<GoldDiggerHudHandler>().gameObject.SendMessage("PauseGame");
        // Timer and distance are read after PauseGame, so two seconds of frames must leave both
        // unchanged.
        float timer = Tracker.Timer, distance = SceneBlockManager.Instance.Distance;
        Engine.Run(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.gameObject.activeSelf);
        Assert.True(Run.Hero.Pause);
        Assert.False(Run.IsGameRunning());
        Assert.Equal(timer, Tracker.Timer);
        Assert.Equal(distance, SceneBlockManager.Instance.Distance);

        pause.gameObject.SendMessage("Resume");
        // After Resume, 7 s of frames must move the timer on by more than a second.
        Engine.Run(7);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Run.IsGameRunning());
        Assert.False(Run.Hero.Pause);
        Assert.False(pause.gameObject.activeSelf);
        Assert.True(Tracker.Timer > timer + 1);
    }
}
