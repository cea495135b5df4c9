/*
 * Drives the menu's special offer, the suggestion system and the shop's sponsor cards through
 * scene loads, simulated frames and SendMessage calls, then checks the wallet, PlayerPrefs and UI
 * labels. Menu fixes the server time at T, so every offer deadline can be checked exactly, and it
 * returns the data folder so a test can restart on the same save. A paid purchase runs in order:
 * the billing flag is set, Buy is sent, two seconds are run, and the confirmation popup's single
 * button is clicked. The managers are read through properties, so each access fetches the current
 * Instance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRuntime;

// Special offers on the menu, the suggestions that nudge the player and the shop's sponsor rewards.
public class OfferTests
{
    /// <summary>
    /// The fixed server time. Acquiring a pack sets its ValidTime 24 hours after this, which the
    /// first test checks exactly.
    /// </summary>
    static readonly DateTime T = new DateTime(2026, 5, 1, 10, 0, 0);
    static SpecialOfferManager Offers { get { return SpecialOfferManager.Instance; } }
    static SpecialOfferPack Pack { get { return Offers.SpecialOfferPacks[0]; } }
    static PlayerWallet Wallet { get { return PlayerSaveUtil.Instance.Wallet; } }
    static PopupController Popup { get { return PopupController.Instance(); } }
    /// <summary>
    /// The banner's countdown label. The tests read its active state as the banner being shown or
    /// hidden.
    /// </summary>
    static UILabel BannerLabel { get { return GameRuntime.Find("SpecialOfferBannerController").GetComponent<SpecialOfferBannerController>()._timeLabel; } }

    // A start on the menu (on the given data folder) once the server time is known.
    static string Menu(string dir = null)
    {
        // The server time is set only after a first frame. A second frame follows so components
        // see the time before the test goes on.
        dir = GameRuntime.Start("Main", dir);
        Engine.Step();
        DailyRewardsManager.Instance.SetNewServerTime(T);
        Engine.Step();
        // Returned so that a later Menu(dir) restarts on the same save, as the restart and
        // suggestion-count tests do.
        return dir;
    }

    static void Notify(string situation, int times = 1)
    {
        // Each call counts one occurrence. The suggestion tests depend on the exact count at which
        // a popup appears.
        for (int i = 0; i < times; i++) SuggestedItemManager.Instance.NotifyTrigger(situation);
    }

    /// <summary>
    /// Unity's bool conversion of _instance is false while no popup exists, so this reads false
    /// instead of throwing.
    /// </summary>
    static bool SuggestionShowing { get { return SuggestedPopupController._instance && SuggestedPopupController._instance.gameObject.activeSelf; } }

    static SponsorController[] OpenGetCoins(string dir = null)
    {
        GameRuntime.Start(null, dir);
        // The currency is written before Main loads, so the wallet starts at 100 and the sponsor
        // payouts read as 125 and then 225.
        PlayerPrefs.SetInt("PlayerWalletCurrency", 100);
        Engine.Load("Main");
        Engine.Step();
        Engine.Load("StoreScene");
        Engine.Run(0.5f);
        GameRuntime.Find("StoreSceneManager").SendMessage("GetCoinsButtonPressed");
        // These are the cards under the store list at this moment. A hidden sponsor drops out, so
        // Sponsors() is called again to see it gone.
        return Sponsors();
    }

    static SponsorController[] Sponsors()
    {
        return GameRuntime.Find("StoreManager").GetComponent<StoreManager>()._storeListNode.GetComponentsInChildren<SponsorController>();
    }

    [Fact]
    public void AcquiredOfferShowsItsCountdownOpensItsCardsAndIsReleasedWhenBought()
    {
        Menu();
        // The banner stays hidden until a pack is acquired.
        Assert.False(BannerLabel.gameObject.activeSelf);

        Offers.AquireSpecialOffer(Pack);

        // Exactly 24 hours, measured against the fixed server time.
        Assert.Equal(TimeSpan.FromHours(24), Pack.ValidTime - DailyRewardsManager.Instance.ServerTime);
        Engine.Run(0.1f);
        Assert.True(BannerLabel.gameObject.activeSelf);
        // Only the prefix is compared, because the seconds depend on the 0.1 seconds already run
        // since acquisition.
        Assert.StartsWith("Ends in 23h:59m:", BannerLabel.text);

        BannerLabel.transform.parent.SendMessage("SpecialOfferPopupClicked");
        Engine.Run(0.5f);
        var popup = SpecialOfferPopupController.Instance;
        // Cards are read in child order: the coins card at 50% off, then the Head Starts for free.
        Assert.Equal(new[] { "1,000 coins", "3 Head Starts" }, popup.GetComponentsInChildren<SpecialOfferCardController>().Select(c => c._description.text));
        Assert.Equal(new[] { "50% off", "Free" }, popup.GetComponentsInChildren<SpecialOfferCardController>().Select(c => c._offDiscount.text));
        Assert.StartsWith("Ends in 23h:59m:", popup._timeLimitLabel.text);

        // Not now only hides the list. The offer stays active and its banner can be clicked again.
        popup.SendMessage("NotNowPressed");
        Assert.False(popup._listPanel.gameObject.activeSelf);
        Assert.True(Offers.HasActiveOffer);

        // Opened again and bought: one purchase pays once, and the pack is released.
        BannerLabel.transform.parent.SendMessage("SpecialOfferPopupClicked");
        // The billing flag is set before Buy. The purchase completes within the 2 seconds run, and
        // the confirmation popup's button must be clicked before the asserts.
        GoogleIAB.StandInPaid = true;
        popup.SendMessage("BuyPressed");
        Engine.Run(2f);
        Popup._buttonSingle.SendMessage("OnClick");

        // The pack's 1,000 coins and 3 Head Starts land once each; a second payout would raise
        // both values.
        Assert.Equal(1100, Wallet.PlayerCurrency);
        Assert.Equal(4, Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.HeadStart));
        Assert.False(Offers.HasActiveOffer);
        Assert.False(popup._listPanel.gameObject.activeSelf);
        Assert.False(Popup.gameObject.activeSelf);
        // The banner hides a frame after the release, so a Step is needed before it is checked.
        Engine.Step();
        Assert.False(BannerLabel.gameObject.activeSelf);
    }

    [Fact]
    public void DismissedOfferIsNotReleasedByAnotherPurchase()
    {
        Menu();
        Offers.AquireSpecialOffer(Pack);
        Engine.Step();
        BannerLabel.transform.parent.SendMessage("SpecialOfferPopupClicked");
        Engine.Step();
        SpecialOfferPopupController.Instance.SendMessage("NotNowPressed");

        // A different product is bought while the offer is dismissed. The coin pack pays, but the
        // offer must stay active because only the pack's own purchase releases it.
        GoogleIAB.StandInPaid = true;
        IAPManager.Instance.PerformPurchase(IAPType.CoinPack1);
        Engine.Run(2f);
        Popup._buttonSingle.SendMessage("OnClick");

        Assert.Equal(1100, Wallet.PlayerCurrency);
        Assert.True(Offers.HasActiveOffer);
    }

    // An acquired offer opened from its card in the shop's Get Coins list, the shop reached from the menu.
    static StoreManager OpenOfferFromShop()
    {
        Offers.AquireSpecialOffer(Pack);
        Engine.Step();
        GameRuntime.Find<MainScreenHandler>().SendMessage("OpenShopScreen");
        // Three seconds let the store scene load before its manager is looked up.
        Engine.Run(3f);
        GameRuntime.Find("StoreSceneManager").SendMessage("GetCoinsButtonPressed");
        Engine.Step();
        var store = GameRuntime.Find("StoreManager").GetComponent<StoreManager>();
        // GetComponentInChildren returns the first card, which with an active offer is the offer's
        // own card. Pressing it opens the offer popup instead of buying.
        store._storeListNode.GetComponentInChildren<CardController>().SendMessage("ButtonBuyPressed");
        Engine.Run(0.5f);
        return store;
    }

    [Fact]
    public void OfferBoughtFromItsShopCardGivesWayToTheBoostList()
    {
        Menu();
        var store = OpenOfferFromShop();

        GoogleIAB.StandInPaid = true;
        SpecialOfferPopupController.Instance.SendMessage("BuyPressed");
        Engine.Run(2f);
        Popup._buttonSingle.SendMessage("OnClick");
        Engine.Run(0.2f);

        Assert.False(Offers.HasActiveOffer);
        // Once the pack is released, the Get Coins list gives way to the boost list, whose first
        // card is Head Start.
        Assert.Equal("Head Start", store._storeListNode.GetComponentInChildren<CardController>()._itemName.text);
    }

    [Fact]
    public void OfferOpenedTwiceOrLeftOpenByTheBackKeyIsPaidAndReleasedOnce()
    {
        Menu();
        // The offer's card in the shop opens the popup, and the back key leaves the shop with it open.
        OpenOfferFromShop();
        // Escape is pressed while the popup is still open. After 3 seconds the menu is loaded
        // again.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(3f);
        Assert.Equal("Main", Application.loadedLevelName);

        // Opened twice on the menu and bought: the purchase pays once and releases the pack.
        BannerLabel.transform.parent.SendMessage("SpecialOfferPopupClicked");
        // The banner is clicked twice on purpose: two openings must not pay twice or register two
        // callbacks.
        BannerLabel.transform.parent.SendMessage("SpecialOfferPopupClicked");
        GoogleIAB.StandInPaid = true;
        SpecialOfferPopupController.Instance.SendMessage("BuyPressed");
        Engine.Run(2f);
        Popup._buttonSingle.SendMessage("OnClick");

        Assert.Equal(1100, Wallet.PlayerCurrency);
        Assert.False(Offers.HasActiveOffer);
        Assert.False(Popup.gameObject.activeSelf);
        // No purchase callback remains set after the payout, so the double opening left nothing
        // behind.
        Assert.Null(IAPManager.Instance.PurchaseCompleteAndroid);
    }

    [Fact]
    public void OfferIsKeptOverARestartAndReleasedWhenItExpires()
    {
        string dir = Menu();
        Offers.AquireSpecialOffer(Pack);
        // Kept for comparison with the deadline loaded after the restart.
        DateTime end = Pack.ValidTime;

        Menu(dir);
        Engine.Step();
        // The deadlines are compared as strings, so the save only has to keep the precision that
        // ToString prints.
        Assert.Equal(end.ToString(), Offers.ActiveSpecialOffer.ValidTime.ToString());
        Assert.True(BannerLabel.gameObject.activeSelf);

        // It runs out while its popup is open: the popup closes with the banner.
        BannerLabel.transform.parent.SendMessage("SpecialOfferPopupClicked");
        Engine.Step();
        // Half a second before the deadline. The 1.6 seconds run then crosses it while the popup
        // is open.
        DailyRewardsManager.Instance.SetNewServerTime(end.AddSeconds(-0.5));
        // The log is captured to check that closing the popup at expiry throws nothing.
        string log = Log(() => Engine.Run(1.6f));
        Assert.False(Offers.HasActiveOffer);
        Assert.False(BannerLabel.gameObject.activeSelf);
        Assert.False(SpecialOfferPopupController.Instance._listPanel.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", log);

        // A restart on the same save with the clock one second past the deadline leaves no active
        // offer and no banner.
        GameRuntime.Start("Main", dir);
        Engine.Step();
        DailyRewardsManager.Instance.SetNewServerTime(end.AddSeconds(1));
        Engine.Step();
        Assert.False(Offers.HasActiveOffer);
        Assert.False(BannerLabel.gameObject.activeSelf);
    }

    [Fact]
    public void SuggestionCountsItsSituationThenShowsItsPopupWhoseButtonOpensItsScreen()
    {
        Menu();
        Engine.Load("StoreScene");
        Engine.Run(2f);

        // The first playerPurchase only counts: the saved entry reads HeroesSuggestion;1; and no
        // popup shows.
        Notify("playerPurchase");
        Assert.False(SuggestionShowing);
        Assert.Contains("HeroesSuggestion;1;", PlayerPrefs.GetString("PlayerSuggestions"));
        // The second notification shows the popup and resets the saved count to 0. Showing alone
        // must not log an acceptance.
        string shown = Log(() => Notify("playerPurchase"));

        var popup = SuggestedPopupController._instance;
        Assert.DoesNotContain("Suggestion_Accepted", shown);
        Assert.True(SuggestionShowing);
        Assert.Equal("Coins upgrade your heroes too. Have a look?", popup._mainTextLabel.text);
        Assert.Equal(LocaleManager.GetString("showMe"), popup._buttonTextShowMeLabel.text);
        Assert.Contains("HeroesSuggestion;0;", PlayerPrefs.GetString("PlayerSuggestions"));

        string accepted = Log(() => popup._buttonShowMe.SendMessage("OnClick"));
        // Exactly one Suggestion_Accepted line is logged for the click.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(accepted, "Suggestion_Accepted"));
        Assert.False(SuggestionShowing);
        Engine.Run(2f);
        // After the load time the Show me button has led to the heroes screen.
        Assert.Equal("HeroesScene", Application.loadedLevelName);
    }

    [Fact]
    public void SuggestionCountsAreSavedAndLoadedAndABadSaveStartsThemAfresh()
    {
        string dir = Menu();
        // Two counts are saved before the restart. The third, after it, shows the popup, which
        // proves the count was loaded.
        Notify("playerDiedPoor", 2);

        Menu(dir);
        Notify("playerDiedPoor");
        Assert.True(SuggestionShowing);
        Assert.Equal("OpenShopScreen", SuggestedPopupController._instance._buttonShowMe.functionName);
        SuggestedPopupController._instance._buttonNotNow.SendMessage("OnClick");
        Assert.False(SuggestionShowing);

        Notify("playerDiedPoor", 2);
        // An extra field is inserted into the saved entry, breaking its format. After the restart
        // one notification no longer shows the popup, because the count began again instead of
        // resuming at 2.
        PlayerPrefs.SetString("PlayerSuggestions", PlayerPrefs.GetString("PlayerSuggestions").Replace("ShopSuggestion;2;", "ShopSuggestion;2;2;"));
        Menu(dir);
        Notify("playerDiedPoor");
        Assert.False(SuggestionShowing);
    }

    [Fact]
    public void OfferSuggestionAcquiresItsPackOnceAndABypassOneCallsTheAdsManager()
    {
        Menu();
        // The first notification only counts; the second acquires the first pack.
        Notify("InterestitialNotSpending");
        Assert.False(Offers.HasActiveOffer);
        Notify("InterestitialNotSpending");
        Assert.Same(Pack, Offers.ActiveSpecialOffer);

        Offers.ReleaseActiveSpecialOffer(true);
        // After the release, three more notifications acquire nothing and show no popup, so the
        // offer suggestion acts only once.
        Notify("InterestitialNotSpending", 3);
        Assert.False(Offers.HasActiveOffer);
        Assert.False(SuggestionShowing);

        // Four notifications, then a fifth whose log holds the review prompt, and no suggestion
        // popup appears.
        Notify("gameSessionFinished", 4);
        string log = Log(() => Notify("gameSessionFinished"));
        Assert.Contains("Review prompt: ", log);
        Assert.False(SuggestionShowing);
    }

    [Fact]
    public void VideoSponsorPaysAtOnceAndAFollowSponsorPaysAfterASecondAndIsHiddenFromThenOn()
    {
        string dir = GameRuntime.NewDataDir();
        var cards = OpenGetCoins(dir);
        // Four sponsor cards in list order, with the two video sponsors first.
        Assert.Equal(new[] { "AdColony", "Vungle", "FacebookLike", "TwitterFollow" }, cards.Select(c => c.Item.SponsorType.ToString()));

        // The video sponsor pays 25 on the next frame: 100 becomes 125, shown in the store label
        // under the sponsor popup title.
        cards[0].SendMessage("ButtonBuyPressed");
        Engine.Step();
        Assert.Equal(125, Wallet.PlayerCurrency);
        Assert.Equal("125", GameRuntime.Find("StoreManager").GetComponent<StoreManager>()._currencyLabel.text);
        Assert.Equal(LocaleManager.GetString("SponsorCurrencyTitle"), Popup._titleTextLabel.text);

        // The follow sponsor opens its page and pays nothing yet.
        string log = Log(() => { cards[2].SendMessage("ButtonBuyPressed"); Engine.Run(0.5f); });
        Assert.Contains("OpenURL: https://www.facebook.com/", log);
        Assert.Equal(125, Wallet.PlayerCurrency);
        // A second later it pays 100, making 225. Its card leaves the list, leaving 3, and the
        // flag saved in PlayerPrefs keeps it hidden.
        Engine.Run(1f);
        Assert.Equal(225, Wallet.PlayerCurrency);
        Assert.Equal(3, Sponsors().Length);
        Assert.Equal(1, PlayerPrefs.GetInt("SponsorFacebookLike"));

        // Reopening on the same data folder rebuilds the list without the follow card.
        Assert.DoesNotContain(OpenGetCoins(dir), c => c.Item.SponsorType == SponsorItem.SponsorsType.FacebookLike);
    }
}
