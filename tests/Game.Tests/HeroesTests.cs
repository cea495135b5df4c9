/*
 * Drives HeroesScene as the program opens it from Main and checks both what the screen shows and
 * what it writes to the save through PlayerSaveUtil and its wallet. Open restarts the runtime, can
 * write a saved selection before Main loads, then loads the screen; Press sends a handler message
 * and runs frames, and Browse taps a hero's container so the row centres it. On a fresh save the
 * tests work from 100 coins with Girl owned and shown, her level costing 80 and her magnet 50, and
 * the asserted prices are checked as exact numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Hero = HeroWalletInfo.HeroType;

// The heroes screen and the save data it spends: HeroesScene as the program loads it.
public class HeroesTests
{
    static PlayerWallet Wallet { get { return PlayerSaveUtil.Instance.Wallet; } }
    static HeroWalletInfo HeroInfo(Hero h) { return Wallet.GetHeroOfType(h); }
    static GameObject Screen { get { return GameRuntime.Find("HeroesScreenHandler"); } }
    static string Label(string name) { return GameRuntime.Find(name).GetComponent<UILabel>().text; }
    /// <summary>
    /// GameObject.Find returns only active objects, so this tells whether a named object is shown.
    /// </summary>
    static bool Active(string path) { return GameObject.Find(path) != null; }

    // Opens the screen from Main, as the program does, on a data folder, after a saved selection when one is given.
    static void Open(string dataDir = null, int savedHero = -1)
    {
        // No scene is named, so the saved selection can be written before Main loads and the
        // screen finds it already there.
        GameRuntime.Start(null, dataDir);
        if (savedHero >= 0) PlayerPrefs.SetInt("PlayerSelectedHero", savedHero);
        Engine.Load("Main");
        Engine.Step();
        Engine.Load("HeroesScene");
        // One second lets the screen build its row and centre the selected hero.
        Engine.Run(1f);
    }

    static HeroContainerController Container(Hero h)
    {
        // First throws when no container has that hero, so a missing hero fails here rather than
        // in a later assert.
        return Object.FindObjectsOfType(typeof(HeroContainerController)).Cast<HeroContainerController>().First(c => c.HeroPanelInfo.HeroType == h);
    }

    // A tap on a hero's icon: the row springs it to the centre, where the trigger selects it.
    static void Browse(Hero h)
    {
        Container(h).gameObject.SendMessage("Clicked");
        // Two seconds cover the spring to the centre and the selection that follows it.
        Engine.Run(2f);
    }

    static void Press(string button, float seconds = 0f)
    {
        Screen.SendMessage(button);
        Engine.Run(seconds);
    }

    [Fact]
    public void ProgressSavedOnQuitIsLoadedByTheNextStart()
    {
        string dir = GameRuntime.Start();
        var save = PlayerSaveUtil.Instance;
        save.Wallet.PlayerCurrency = 321;
        save.Wallet.AddBoost(BoostWalletInfo.BoostType.SuperHeadStart, 2);
        save.Wallet.AddVehicleLvl(VehicleWalletInfo.VehicleType.Mecha, VehicleWalletInfo.VehicleUpgradeType.Empower, 3);
        save.Wallet.GetHeroOfType(Hero.Ninja).Owned = true;
        save.Wallet.AddHeroLvl(Hero.Ninja, 1, save.Wallet.GetHeroUpgradeInfo(Hero.Ninja).HeroUpgradeLevels[1]);
        save.PlayerXp = 300;
        save.PlayerBestRecord = 4567;
        save.SelectedHero = (int)Hero.Ninja;
        save.MusicOn = false;
        // Quit writes the save; the restart on the same folder must read every value back.
        Application.Quit();

        GameRuntime.Start(null, dir);

        save = PlayerSaveUtil.Instance;
        Assert.Equal(321, save.Wallet.PlayerCurrency);
        Assert.Equal(2, save.Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.SuperHeadStart));
        // Revive was never touched, so the 1 read back is the starting amount carried through the
        // save.
        Assert.Equal(1, save.Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.Revive));
        Assert.Equal(3, save.Wallet.GetVehicleUpgradeLvl(VehicleWalletInfo.VehicleType.Mecha, VehicleWalletInfo.VehicleUpgradeType.Empower));
        var ninja = save.Wallet.GetHeroOfType(Hero.Ninja);
        Assert.True(ninja.Owned);
        Assert.Equal(1, ninja.HeroLevel);
        // Ninja's level 1 upgrade raised Power to 2, while Dash, never upgraded, keeps Power 1.
        Assert.Equal(2, ninja.GetUpgradeLevel(HeroUpgrade.AttributeType.Power));
        Assert.Equal(1, save.Wallet.GetHeroOfType(Hero.Dash).GetUpgradeLevel(HeroUpgrade.AttributeType.Power));
        Assert.True(save.Wallet.GetHeroOfType(Hero.Girl).Owned);
        Assert.False(save.Wallet.GetHeroOfType(Hero.Dash).Owned);
        // 300 XP reads back as player level 3.
        Assert.Equal(3, save.PlayerLevel());
        Assert.Equal(4567, save.PlayerBestRecord);
        Assert.Equal((int)Hero.Ninja, save.SelectedHero);
        Assert.False(save.MusicOn);
    }

    [Fact]
    public void ScreenCentresTheSavedHeroAndShowsItsState()
    {
        string dir = GameRuntime.Start();
        PlayerSaveUtil.Instance.Wallet.GetHeroOfType(Hero.Ninja).Owned = true;
        PlayerSaveUtil.Instance.Wallet.PlayerCurrency = 999;
        // Saved before Open, since Open restarts the runtime and keeps only what is in the data
        // folder.
        PlayerSaveUtil.Instance.Save();

        Open(dir, (int)Hero.Ninja);

        var order = Object.FindObjectsOfType(typeof(HeroContainerController)).Cast<HeroContainerController>()
            .OrderBy(c => c.transform.localPosition.x).Select(c => c.HeroPanelInfo.HeroType);
        // Containers sorted by x must run Girl, Ninja, Dash, Santa, with the saved Ninja centred
        // at x = 0.
        Assert.Equal(new[] { Hero.Girl, Hero.Ninja, Hero.Dash, Hero.Santa }, order);
        Assert.Equal(0f, Container(Hero.Ninja).transform.localPosition.x);
        Assert.Equal("Ninja", Label("_heroNameLabel"));
        Assert.Equal("999", Label("_playerCurrency"));
        // Ninja's level costs 80 and his magnet 50; no star is lit yet, and the first fire-rate
        // bar is filled while the second is empty.
        Assert.Equal("80", Label("_levelCost"));
        Assert.Equal("50", Label("LabelUpgradeMagnetCost"));
        var handler = Screen.GetComponent<HeroesScreenHandler>();
        Assert.DoesNotContain(handler._playerLevelStars, s => s.enabled);
        Assert.Equal(handler._upgradeFilledColor, handler._fireRateUpgrades[0].color);
        Assert.Equal(handler._upgradeEmptyColor, handler._fireRateUpgrades[1].color);
        Assert.True(Active("ShieldBuy") && Active("DoubleCoinBuy") && Active("PlayButton"));
        Assert.False(Active("ShieldOwned") || Active("UnlockButton"));
        Assert.True(Active("WeaponBike") && !Active("WeaponLambretta"));

        Browse(Hero.Dash);

        Assert.Equal("Dash", Label("_heroNameLabel"));
        // Dash is not owned: its unlock costs 1500 and the unlock button takes the play button's
        // place.
        Assert.Equal("1500", Label("UnlockHeroCost"));
        Assert.True(Active("UnlockButton") && Active("WeaponMotorcycle"));
        Assert.False(Active("PlayButton"));
        Assert.True(PlayerSaveUtil.Instance.EverEnteredHeroScreen);
    }

    [Fact]
    public void ConfirmedUpgradePaysTheLevelAndRaisesItsAttributes()
    {
        Open();
        Press("UpgradeHeroClicked");
        Assert.True(Active("ConfirmUpgrade"));
        // Cancel returns to the upgrade button with no level bought.
        Press("CancelUpgradeHeroClicked");
        Assert.True(Active("UpgradeButton"));
        Assert.Equal(0, HeroInfo(Hero.Girl).HeroLevel);

        Press("UpgradeHeroClicked");
        // Confirm with 3 s of frames: 100 − 80 leaves 20 coins, Girl reaches level 1 with fire
        // rate 2, the first star lights and the next level costs 200.
        Press("ConfirmUpgradeHeroClicked", 3f);

        Assert.Equal(20, Wallet.PlayerCurrency);
        Assert.Equal(1, HeroInfo(Hero.Girl).HeroLevel);
        Assert.Equal(2, HeroInfo(Hero.Girl).GetUpgradeLevel(HeroUpgrade.AttributeType.FireRate));
        Assert.Equal("20", Label("_playerCurrency"));
        Assert.Equal("200", Label("_levelCost"));
        Assert.True(Screen.GetComponent<HeroesScreenHandler>()._playerLevelStars[0].enabled);
    }

    [Fact]
    public void UpgradeWithTooFewCoinsChangesNothingAndAsksForAnUpsell()
    {
        Open();
        Wallet.PlayerCurrency = 79;
        Press("UpgradeHeroClicked");
        // 79 is below the 80 cost, so nothing is spent and the upsell popup opens with 1,000 in
        // its single card.
        Press("ConfirmUpgradeHeroClicked", 2f);

        Assert.Equal(79, Wallet.PlayerCurrency);
        Assert.Equal(0, HeroInfo(Hero.Girl).HeroLevel);
        Assert.Equal("1,000", UpsellPopupController.Instance._singleCard._hardCurrencyText1.text);
        Assert.True(UpsellPopupController.Instance._singleCardPanel.activeInHierarchy);
    }

    [Fact]
    public void TopLevelShowsMaxTellsTheAchievementAndEndsTheBadgeCount()
    {
        Open();
        Wallet.PlayerCurrency = 780;
        // 780 = 80 + 200 + 500, the three level costs, so the third upgrade spends the last coin.
        for (int i = 0; i < 2; i++)
        {
            Press("UpgradeHeroClicked");
            Press("ConfirmUpgradeHeroClicked", 3f);
        }
        var mechanic = AchievementManager.Instance.AchievementList.FindAchievement("Mechanic").GetTrigger("upgradeHero");
        // The achievement trigger counts only the top level: 0 after two upgrades, 1 after the
        // third.
        Assert.Equal(0, mechanic.Count);
        Press("UpgradeHeroClicked");
        Press("ConfirmUpgradeHeroClicked", 3f);

        Assert.Equal(3, HeroInfo(Hero.Girl).HeroLevel);
        Assert.Equal(0, Wallet.PlayerCurrency);
        Assert.Equal(LocaleManager.GetString("MAX"), Label("_levelCost"));
        Assert.True(Active("UpgradeMax"));
        Assert.False(Active("UpgradeButton"));
        Assert.Equal(1, mechanic.Count);
        Wallet.PlayerCurrency = 10000;
        // With the level at max, even 10000 coins count only one affordable upgrade.
        Assert.Equal(1, HeroesScreenHandler.CanAffordAnyUpgrade());
    }

    [Fact]
    public void MagnetLevelsArePaidUpToTheLastOne()
    {
        Open();
        Wallet.PlayerCurrency = 1000;
        // Four presses buy three magnet levels for 50, 150 and 400; the fourth finds the magnet at
        // max and spends nothing, leaving 400.
        for (int i = 0; i < 4; i++) Press("UpgradeMagnetClicked", 0.5f);

        Assert.Equal(3, HeroInfo(Hero.Girl).GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet));
        Assert.Equal(1000 - 50 - 150 - 400, Wallet.PlayerCurrency);
        Assert.True(Active("MagnetMax"));
        Assert.False(Active("LabelUpgradeMagnetCost"));
    }

    [Fact]
    public void CoinHeroIsUnlockedOnlyWithEnoughCoinsAndIsSavedAsSelected()
    {
        Open();
        Wallet.PlayerCurrency = 600;
        Browse(Hero.Dash);
        Press("UnlockHeroClicked");
        // 600 coins are below Dash's 1500, so the unlock is refused and nothing is spent.
        Assert.False(HeroInfo(Hero.Dash).Owned);
        Assert.Equal(600, Wallet.PlayerCurrency);

        Browse(Hero.Ninja);
        Press("UnlockHeroClicked");

        Assert.True(HeroInfo(Hero.Ninja).Owned);
        // Ninja costs 500: 600 − 500 leaves 100, ownership is saved under HeroOwnedNinja and he
        // becomes the saved selection.
        Assert.Equal(100, Wallet.PlayerCurrency);
        Assert.Equal(1, PlayerPrefs.GetInt("HeroOwnedNinja"));
        Assert.Equal((int)Hero.Ninja, PlayerPrefs.GetInt("PlayerSelectedHero"));
        Assert.True(Active("PlayButton"));
    }

    [Fact]
    public void ShieldBoughtInTheStoreDressesTheHero()
    {
        Open();
        Assert.True(Active("WeaponLambretta/HighModel/Head"));
        // The store purchase is set to succeed; the owned list is cleared in finally because
        // restoring statics puts back the same list object, not its earlier contents.
        GoogleIAB.StandInPaid = true;
        try { Press("ShieldButtonClicked", 2f); }
        finally { GoogleIAB.StandInOwned.Clear(); }
        Assert.Equal(1, HeroInfo(Hero.Girl).GetUpgradeLevel(HeroUpgrade.AttributeType.Shield));
        // The store pays for the shield, so the 100 coins stay.
        Assert.Equal(100, Wallet.PlayerCurrency);

        // The OK of the success popup completes the purchase on the screen.
        PopupController._instance._buttonSingle.SendMessage("OnClick");
        Engine.Step();

        Assert.True(Active("ShieldOwned") && !Active("ShieldBuy"));
        Assert.True(Active("WeaponLambretta/HighModel/HeadHelmet"));
        Assert.False(Active("WeaponLambretta/HighModel/Head"));
        // The completion callback is cleared once the popup's OK is handled.
        Assert.Null(IAPManager.Instance.PurchaseCompleteAndroid);
    }

    [Fact]
    public void InAppHeroGoesToTheStoreWithoutCoins()
    {
        Open();
        Browse(Hero.Santa);
        // Santa is bought in the store: the coin cost label is hidden and the button reads Buy.
        Assert.False(GameRuntime.Find("UnlockHeroCost").GetComponent<UILabel>().enabled);
        Assert.Equal(LocaleManager.GetString("Buy"), Label("UnlockButton"));

        Press("UnlockHeroClicked", 1f);

        Assert.False(HeroInfo(Hero.Santa).Owned);
        Assert.Equal(100, Wallet.PlayerCurrency);
        // With the purchase not set to succeed the store cancels, the hero stays locked and no
        // coins are spent.
        Assert.Equal(LocaleManager.GetString("PurchaseCanceledTitle"), PopupController._instance._titleTextLabel.text);
    }

    [Fact]
    public void CancelledShieldLeavesNothingWaitingOnceTheScreenCloses()
    {
        Open();
        // Without the purchase set to succeed the shield is cancelled; once its popup is closed
        // and Escape leaves the screen, no completion callback may remain.
        Press("ShieldButtonClicked", 1f);
        PopupController._instance._buttonSingle.SendMessage("OnClick");

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(3f);

        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Null(IAPManager.Instance.PurchaseCompleteAndroid);
    }

    [Fact]
    public void InfoButtonShowsTheArmourPopup()
    {
        Open();
        Press("InfoButtonClicked");

        Assert.True(PopupController._instance.gameObject.activeInHierarchy);
        Assert.Equal(LocaleManager.GetString("ArmorInfoTitle"), PopupController._instance._titleTextLabel.text);
        Assert.Equal(LocaleManager.GetString("ShieldInfo"), PopupController._instance._mainTextLabel.text);
    }

    [Fact]
    public void PlayKeepsTheChosenHeroAndStartsTheRunOnMain()
    {
        string dir = GameRuntime.Start();
        PlayerSaveUtil.Instance.Wallet.GetHeroOfType(Hero.Ninja).Owned = true;
        PlayerSaveUtil.Instance.Save();
        Open(dir);
        Browse(Hero.Ninja);

        Press("PlayWithHeroClicked", 2f);

        Assert.Equal("Main", Application.loadedLevelName);
        Assert.True(GameManager.Instance.IsGameRunning());
        // The run takes Ninja's wallet entry itself as the hero's upgrades, so upgrades bought on
        // the screen apply to it.
        Assert.Same(HeroInfo(Hero.Ninja), GameManager.Instance.Hero.HeroUpgrades);

        // Quit from the pause screen: Main waits for the tap again.
        GameUIManager.Instance.HUDPanel.SendMessage("PauseGame");
        GameManager.Instance._pauseScreen.SendMessage("Quit");
        Engine.Run(2f);
        Assert.True(GameManager.Instance.IsOnTapToStart());
    }

    [Theory]
    [InlineData(100, "2")] // the level (80) and the magnet (50)
    [InlineData(80, "1")] // a cost is bought only with more coins than it
    [InlineData(50, null)]
    public void MainMenuBadgeCountsAffordableHeroUpgradesAndHidesAtNone(int coins, string badge)
    {
        // At 100 coins both the 80 level and the 50 magnet count, giving 2; at 80 only the magnet
        // counts; at 50 nothing counts, the badge's label is hidden and null comes back.
        Assert.Equal(badge, GameRuntime.MainMenuBadge("HeroesUpgradesBadge", coins));
    }
}
