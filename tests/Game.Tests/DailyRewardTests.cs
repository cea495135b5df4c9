/*
 * Exercises the daily rewards through the Main menu and DailyRewardScene: the server clock the
 * manager keeps running, the arming of each day 23.99 hours ahead, the card states, collecting and
 * the saved progress. No time comes from a network here; each test hands it in with
 * SetNewServerTime, and until one arrives a card shows offline. Progress carries over a restart
 * only through the data folder that OpenRewards returns.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyRewardTests
{
    /// <summary>
    /// A fixed server time, so every arming time is a known offset from it.
    /// </summary>
    static readonly DateTime T = new DateTime(2026, 5, 1, 10, 0, 0);
    static DailyRewardsManager M { get { return DailyRewardsManager.Instance; } }
    static DailyRewardUIHandler Card(int day) { return M.DailyRewards[day].UiHandler; }

    // A start on Main that hands the server time (when given) and opens the rewards from the menu's button.
    static string OpenRewards(string dir = null, params DateTime[] times)
    {
        dir = GameRuntime.Start("Main", dir);
        Engine.Step();
        // Times are handed in order: with T then T plus a day, the first arms the first day at T +
        // 23.99 h and the second is already past it, so that day is active.
        foreach (DateTime t in times) M.SetNewServerTime(t);
        GameRuntime.Find("DailyRewardButtonHandler").SendMessage("DailyRewardClicked");
        Engine.Run(2f);
        return dir;
    }

    static void Collect(int day)
    {
        // Clicks the card's activate button directly; the Step lets the grant, the save and the
        // card refresh run before the asserts.
        Card(day)._activateButton.SendMessage("OnClick");
        Engine.Step();
    }

    [Fact]
    public void KeepsTheServerClockAndArmsTheFirstDay()
    {
        GameRuntime.Start("Main");
        Engine.Step();

        M.SetNewServerTime(T);
        // After 2 s of frames the kept server time has run on by about 2 s, so the clock ticks
        // locally between syncs.
        Engine.Run(2f);

        Assert.False(M.IsSyncingTime);
        Assert.InRange((M.ServerTime - T).TotalSeconds, 1.9, 2.1);
        Assert.Equal(T.AddHours(23.99f), M.DailyRewards[0].TimeForActivation);
        // Arming also sets a reminder, seen as a non-zero RewardNotification.
        Assert.True(PlayerSaveUtil.Instance.RewardNotification > 0);
    }

    [Fact]
    public void MenuButtonOpensTheCardsAndLightsForAnActiveReward()
    {
        OpenRewards(null, T);

        Assert.Equal("DailyRewardScene", Application.loadedLevelName);
        var screen = GameRuntime.Find<DailyRewardScreenHandler>();
        Assert.Equal(LocaleManager.GetString("Day") + " 1", screen._furthestDayLabel.text);
        Assert.True(Card(0)._counterButton.activeSelf);
        // 23.99 h is 23 h 59 m 24 s; after the 2 s OpenRewards runs, the counter still reads
        // 23h:59m.
        Assert.StartsWith("23h:59m:", Card(0)._counterButton.GetComponent<UILabel>().text);
        for (int day = 1; day < M.DailyRewards.Length; day++) Assert.True(Card(day)._lockedButton.activeSelf);

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(2f);
        Assert.Equal("Main", Application.loadedLevelName);
        var siren = GameRuntime.Find<DailyRewardButtonHandler>()._sirenOn;
        Assert.False(siren.activeSelf);

        // A time a day later makes the first day active, and the menu's siren lights on the next
        // frame without reopening the screen.
        M.SetNewServerTime(T.AddDays(1));
        Engine.Step();
        Assert.True(siren.activeSelf);
    }

    [Fact]
    public void CollectingGrantsTheCoinsArmsTheNextDayAndSaves()
    {
        string dir = OpenRewards(null, T, T.AddDays(1));
        int coins = PlayerSaveUtil.Instance.Wallet.PlayerCurrency;
        int reminder = PlayerSaveUtil.Instance.RewardNotification;

        Collect(0);

        // The first day pays 250 coins, opens the delivered popup, moves progress to 1 and arms
        // the second day about 23.99 h ahead, so no day is active right after.
        Assert.Equal(coins + 250, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.True(PopupController._instance.gameObject.activeInHierarchy);
        Assert.Equal(LocaleManager.GetString("DailyItemDelivered"), PopupController._instance._mainTextLabel.text);
        Assert.Equal(1, PlayerSaveUtil.Instance.FurthestDaily);
        Assert.InRange((M.DailyRewards[1].TimeForActivation - M.ServerTime).TotalHours, 23.98, 23.99);
        Assert.NotEqual(reminder, PlayerSaveUtil.Instance.RewardNotification);
        Assert.True(Card(0)._collectedButton.activeSelf);
        Assert.True(Card(1)._counterButton.activeSelf);
        Assert.False(M.AnyDailyActive);

        PopupController._instance._buttonSingle.SendMessage("OnClick");
        Engine.Step();
        Assert.False(PopupController._instance.gameObject.activeSelf);

        DateTime nextDay = M.DailyRewards[1].TimeForActivation;
        // Restart on the same folder: the coins are not paid twice and the second day keeps its
        // saved activation time within a second.
        OpenRewards(dir, T.AddDays(1));
        Assert.Equal(coins + 250, PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
        Assert.True(Card(0)._collectedButton.activeSelf);
        Assert.True(Card(1)._counterButton.activeSelf);
        Assert.InRange((M.DailyRewards[1].TimeForActivation - nextDay).TotalSeconds, -1, 1);
    }

    [Fact]
    public void EachTimingShowsItsState()
    {
        OpenRewards();
        Assert.True(Card(0)._offLineButton.activeSelf);

        M.SetNewServerTime(T);
        Engine.Step();
        Assert.True(Card(0)._counterButton.activeSelf);

        // Armed once: a later time leaves the first day's time, and the countdown reaches it.
        M.SetNewServerTime(T.AddHours(23.99f).AddSeconds(-1));
        Engine.Step();
        Assert.Equal(T.AddHours(23.99f), M.DailyRewards[0].TimeForActivation);
        Assert.True(Card(0)._counterButton.activeSelf);
        // One second was left; 1.5 s of frames pass it, so the counter turns into the activate
        // button.
        Engine.Run(1.5f);
        Assert.True(Card(0)._activateButton.activeSelf);

        // Back from the background the time is synced again, offline meanwhile.
        Engine.Pause(false);
        Engine.Step();
        // Until the new sync arrives, the card shows offline again.
        Assert.True(Card(0)._offLineButton.activeSelf);
        M.SetNewServerTime(T.AddDays(1));
        Engine.Step();
        Assert.True(Card(0)._activateButton.activeSelf);
    }

    [Fact]
    public void BoostAndInAppRewardsAreGrantedAndTheLastDayArmsItselfAgain()
    {
        OpenRewards(null, T);
        var save = PlayerSaveUtil.Instance;
        int headStarts = save.Wallet.HasBoostOfType(BoostWalletInfo.BoostType.HeadStart).Quantity;
        // Progress jumps to the second day and that day is made due at T, so the Step refreshes
        // the cards into a collectable state without waiting a day.
        save.FurthestDaily = 1;
        M.DailyRewards[1].TimeForActivation = T;
        Engine.Step();

        Collect(1);
        Assert.Equal(headStarts + 1, save.Wallet.HasBoostOfType(BoostWalletInfo.BoostType.HeadStart).Quantity);
        Assert.Equal(2, save.FurthestDaily);

        save.FurthestDaily = 3;
        M.DailyRewards[3].TimeForActivation = T;
        Engine.Step();
        // The last collect keeps progress at 3 rather than moving past it, grants no ads and arms
        // the same card again 23.98 to 23.99 h ahead.
        Collect(3);
        Assert.True(save.NoAdsBoost);
        Assert.Equal(3, save.FurthestDaily);
        Assert.InRange((M.DailyRewards[3].TimeForActivation - M.ServerTime).TotalHours, 23.98, 23.99);
        Assert.True(Card(3)._counterButton.activeSelf);
    }
}
