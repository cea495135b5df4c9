/*
 * Drives the shop through the game's runtime. Most tests start it with OpenStore, press tabs and
 * buy buttons by sending messages, and advance time with Engine so that popups and purchase
 * results can appear. The wallet is read from the save utility and compared with the labels on the
 * cards and the store. Each test sets its billing outcome through the paid and owned flags of
 * GoogleIAB and AmazonIAP. The owned list is cleared around the one test that buys a permanent
 * product.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The shop scene, coin purchases, in-app purchases through the billing stand-ins, the upsell and the popups.
public class StoreTests
{
    // A fresh start in the shop, opened from Main, on the given billing platform, after its first list is built.
    static StoreManager OpenStore(bool amazon = false, int coins = 100)
    {
        GameRuntime.Start();
        // The balance is written to PlayerPrefs before any scene loads, so the wallet and the
        // currency label start from it; most assertions count from the default of 100.
        PlayerPrefs.SetInt("PlayerWalletCurrency", coins);
        SocialManager.Instance._isAmazonPlatform = amazon;
        Engine.Load("Main");
        Engine.Step();
        Engine.Load("StoreScene");
        // Half a second after the store scene loads, its first card list has been built and the
        // StoreManager can be returned.
        Engine.Run(0.5f);
        return GameRuntime.Find("StoreManager").GetComponent<StoreManager>();
    }

    /// <summary>
    /// Cards come back in their order under the list node, so an index means a position in the
    /// shown list.
    /// </summary>
    static List<CardController> Cards(StoreManager store)
    {
        return store._storeListNode.GetComponentsInChildren<CardController>().ToList();
    }

    /// <summary>
    /// One frame is stepped after the tab handler runs, so the cards read next belong to the new
    /// tab.
    /// </summary>
    static void Tab(string button)
    {
        GameRuntime.Find("StoreSceneManager").SendMessage(button);
        Engine.Step();
    }

    /// <summary>
    /// No time is advanced, so a test sees the immediate result of the press, such as the
    /// processing popup, before any purchase resolves.
    /// </summary>
    static void Buy(CardController card)
    {
        card.SendMessage("ButtonBuyPressed");
    }

    static PopupController Popup { get { return PopupController.Instance(); } }

    static IAPProduct Product(string id) { return IAPManager.Instance.FindIAPById(id); }

    static PlayerWallet Wallet { get { return PlayerSaveUtil.Instance.Wallet; } }

    [Fact]
    public void ShopShowsCoinsAndVehiclesAndTabsSwitchLists()
    {
        var store = OpenStore();

        Assert.Equal("100", store._currencyLabel.text);
        var vehicles = Cards(store);
        Assert.Equal(new[] { "Mecha Time", "Mecha Power", "Mecha Double Points", "Lawn Mower Time", "Lawn Mower Power", "Lawn Mower Double Points" },
            vehicles.Select(c => c._itemName.text));
        Assert.Equal("50", vehicles[0]._itemPrice.text);
        // Each vehicle card holds six level bars.
        Assert.Equal(6, vehicles[0]._vehicleBarPos.childCount);

        Tab("BoostButtonPressed");
        var boosts = Cards(store);
        Assert.Equal(5, boosts.Count);
        Assert.Equal("Head Start", boosts[0]._itemName.text);
        Assert.Equal("100", boosts[0]._itemPrice.text);
        // The owned count ends in 1, the Head Start quantity that a new wallet has.
        Assert.EndsWith("1", boosts[0]._itemOwnedQuantity.text);

        Tab("BankButtonPressed");
        Assert.Equal(new[] { "1,000", "3,500", "7,500", "20,000", "Removes the ads" }, Cards(store).Select(c => c._hardCurrencyText1.text));

        Tab("GetCoinsButtonPressed");
        // Get Coins shows no cards, only four sponsor entries.
        Assert.Empty(Cards(store));
        Assert.Equal(4, store._storeListNode.GetComponentsInChildren<SponsorController>().Length);
    }

    [Fact]
    public void CoinPurchaseTakesThePriceAndRefreshesTheCardsAndAShortfallOpensTheUpsellThatItsPackCloses()
    {
        var store = OpenStore(coins: 400);
        var mecha = Cards(store)[0];

        // Paying 50 of the 400 coins buys the first Mecha Time level: 350 coins remain, the next
        // level costs 250 and only the first bar is filled.
        Buy(mecha);

        Assert.Equal(350, Wallet.PlayerCurrency);
        Assert.Equal("350", store._currencyLabel.text);
        Assert.Equal(1, Wallet.GetVehicleUpgradeLvl(VehicleWalletInfo.VehicleType.Mecha, VehicleWalletInfo.VehicleUpgradeType.TransformationTime));
        Assert.Equal("250", mecha._itemPrice.text);
        var bars = mecha._vehicleBarPos.GetComponentsInChildren<VehicleBarNodeController>();
        Assert.Equal(new[] { true, false }, bars.Take(2).Select(b => b._fullBar.enabled));

        Tab("BoostButtonPressed");
        var headStart = Cards(store)[0];
        Buy(headStart);
        Assert.Equal(250, Wallet.PlayerCurrency);
        Assert.Equal(2, Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.HeadStart));
        Assert.EndsWith("2", headStart._itemOwnedQuantity.text);

        Buy(Cards(store)[1]); // Super Head Start costs 300

        // With 250 coins the 300 purchase is refused, coins and quantity stay as they were, and
        // the upsell opens with a single card.
        Assert.Equal(250, Wallet.PlayerCurrency);
        Assert.Equal(0, Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.SuperHeadStart));
        Assert.True(UpsellPopupController.Instance._singleCardPanel.activeInHierarchy);

        // Buying through the upsell's card closes the upsell at once, before any purchase result.
        Buy(UpsellPopupController.Instance._singleCard);
        Assert.False(UpsellPopupController.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void UnpaidCoinPackEndsInTheCancelledPopupAndReportsTheFailure()
    {
        var store = OpenStore();
        string failure = null;
        // The handler keeps the reported failure so the test can check that it was raised.
        IAPManager.Instance.PurchaseFailed += e => failure = e;
        Tab("BankButtonPressed");

        Buy(Cards(store)[0]);
        Assert.Equal(LocaleManager.GetString("ProcessingPurchaseTitle"), Popup._titleTextLabel.text);
        // After half a second without payment, the processing popup turns into the cancelled one.
        Engine.Run(0.5f);

        Assert.Equal(LocaleManager.GetString("PurchaseCanceledTitle"), Popup._titleTextLabel.text);
        Popup._buttonSingle.SendMessage("OnClick");
        Assert.NotNull(failure);
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Equal(100, Wallet.PlayerCurrency);
        Assert.Equal("100", store._currencyLabel.text);

        // Tried again, cancelled again, and the store closed: nothing of it waits for a later purchase.
        Buy(Cards(store)[0]);
        Engine.Run(0.5f);
        Popup._buttonSingle.SendMessage("OnClick");
        // Escape leaves the store, and three seconds later Main is loaded with no handler left on
        // the Android completion event.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(3f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Null(IAPManager.Instance.PurchaseCompleteAndroid);
    }

    [Fact]
    public void PaidCoinPackAndPackGrantTheirContentsAndSave()
    {
        var store = OpenStore();
        // With payment on, the first bank card, the 1,000 pack, raises 100 coins to 1100 within
        // two seconds.
        GoogleIAB.StandInPaid = true;
        Tab("BankButtonPressed");

        Buy(Cards(store)[0]);
        Engine.Run(2f);

        Assert.Equal(1100, Wallet.PlayerCurrency);
        Assert.Equal(LocaleManager.GetString("PurchaseSucessTitle"), Popup._titleTextLabel.text);
        Popup._buttonSingle.SendMessage("OnClick");
        // The label is read only after the success popup is dismissed, and it shows the grouped
        // form 1,100.
        Assert.Equal("1,100", store._currencyLabel.text);

        IAPManager.Instance.PerformPurchase(Product("starterpack"));
        Engine.Run(2f);

        // The starter pack adds 1,000 coins and three Head Starts to the one already held, and the
        // new balance is also in PlayerPrefs.
        Assert.Equal(2100, Wallet.PlayerCurrency);
        Assert.Equal(4, Wallet.GetBoostQuantity(BoostWalletInfo.BoostType.HeadStart));
        Assert.Equal(2100, PlayerPrefs.GetInt("PlayerWalletCurrency"));
        // No bought product is left in the owned list.
        Assert.Empty(GoogleIAB.StandInOwned);
    }

    [Fact]
    public void AmazonPlatformBuysThroughAmazon()
    {
        OpenStore(amazon: true);
        AmazonIAP.StandInPaid = true;

        IAPManager.Instance.PerformPurchase(IAPType.CoinPack2);
        Engine.Run(0.5f);

        // 100 starting coins plus the 3,500 of the second pack.
        Assert.Equal(3600, Wallet.PlayerCurrency);
    }

    [Fact]
    public void PermanentProductIsKeptAndRestoredOnANewInstall()
    {
        // The owned list is emptied before and after, so no other test sees the permanent product.
        GoogleIAB.StandInOwned.Clear();
        try
        {
            OpenStore();
            GoogleIAB.StandInPaid = true;
            IAPManager.Instance.PerformPurchase(IAPType.NoAdsBoost);
            Engine.Run(2f);
            Assert.True(PlayerSaveUtil.Instance.NoAdsBoost);

            // The runtime is started again here, and the No Ads flag must come back with it.
            OpenStore();

            Assert.True(PlayerSaveUtil.Instance.NoAdsBoost);
        }
        finally { GoogleIAB.StandInOwned.Clear(); }
    }

    [Fact]
    public void UpsellOffersTheClosestPackOrAllAndItsButtonsBuyOrCancel()
    {
        OpenStore();
        string finished = null;
        UpsellPopupController.Instance.UpsellFinished += s => finished = s;

        IAPManager.Instance.AskForUpsell(1100); // 1000 short: the 1,000 pack is enough
        Engine.Step();
        var upsell = UpsellPopupController.Instance;
        Assert.Equal("1,000", upsell._singleCard._hardCurrencyText1.text);
        // Being 1,001 short is one coin past the 1,000 pack, so the next pack, 3,500, is offered.
        IAPManager.Instance.AskForUpsell(1101);
        Assert.Equal("3,500", upsell._singleCard._hardCurrencyText1.text);
        Assert.False(upsell._allCardsPanel.activeSelf);

        Buy(upsell._singleCard);
        Assert.Equal(LocaleManager.GetString("ProcessingPurchaseTitle"), Popup._titleTextLabel.text);
        // Buying the offered card starts a purchase of that pack, which shows in the processing
        // popup and the current product.
        Assert.Equal("coinpack2", IAPManager.Instance.CurrentPurchacedProduct.ProductGoogleID);

        // A request for 0 coins shows every pack instead of a single card.
        IAPManager.Instance.AskForUpsell(0);
        Assert.True(upsell._allCardsPanel.activeSelf);
        Assert.False(upsell._singleCardPanel.activeSelf);
        upsell._buttonCancelAllCard.SendMessage("OnClick");

        // Cancelling reports an empty string to UpsellFinished and closes the upsell.
        Assert.Equal("", finished);
        Assert.False(upsell.gameObject.activeSelf);
    }

    /// <summary>
    /// Target of the yes/no popup; it counts how often YesPressed arrives by message.
    /// </summary>
    public class Receiver : MonoBehaviour
    {
        public int Yes;
        void YesPressed() { Yes++; }
    }

    [Fact]
    public void PopupsShowTheirTextsAndButtonsCallTheirTargetOrDismiss()
    {
        GameRuntime.Start();
        var receiver = new GameObject("Receiver").AddComponent<Receiver>();
        var popup = PopupController.Instance();

        popup.CreateNoButtonPopUp("Wait", "Working");
        Assert.Equal("Working", popup._mainTextLabel.text);
        // A popup without buttons hides all three.
        Assert.False(popup._buttonSingle.gameObject.activeSelf || popup._buttonYes.gameObject.activeSelf || popup._buttonNo.gameObject.activeSelf);

        popup.CreateSingleButtonPopUp("Title", "Text", "Ok");
        Assert.Equal("Ok", popup._buttonTextSingleLabel.text);
        popup._buttonSingle.SendMessage("OnClick");
        Assert.False(popup.gameObject.activeSelf);

        popup.CreateYesNoButtonPopUp("Title", "Sure?", "Yes", "No", receiver.gameObject, "YesPressed");
        Assert.True(popup.gameObject.activeSelf && popup._buttonYes.gameObject.activeSelf && popup._buttonNo.gameObject.activeSelf);
        popup._buttonYes.SendMessage("OnClick");
        Assert.Equal(1, receiver.Yes);
        // Yes calls the target but leaves the popup open; only No closes it, and it does not call
        // the target.
        Assert.True(popup.gameObject.activeSelf);
        popup._buttonNo.SendMessage("OnClick");
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(1, receiver.Yes);
    }

    /// <summary>
    /// The badge is computed from a coin count alone, without starting the runtime.
    /// </summary>
    [Theory]
    [InlineData(100, "3")] // the first level of both vehicles (50 each) and a Head Start (100)
    [InlineData(40, null)]
    public void ShopBadgeCountsWhatTheCoinsCanBuy(int coins, string badge)
    {
        // 40 coins is below the 50 of a first vehicle level, and no badge text is returned.
        Assert.Equal(badge, GameRuntime.MainMenuBadge("ShopBadge", coins));
    }
}
