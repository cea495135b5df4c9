/*
 * Fills the end-of-run score screen with the current wallet, the coins and points of the run,
 * first-time tutorial highlights, and buttons that offer extra coins for watching a video. After a
 * run it sends SuggestedItemManager a set of named triggers chosen from distance, coins and hero
 * upgrades. The remaining methods are navigation and reward actions, plus a currency refresh
 * hooked to money being added.
 */
using System;
using UnityEngine;

public class ScoreScreenHandler : MonoBehaviour
{

    public SpecialOfferBannerController _specialOfferBanner;
    public GameObject _heroScreenTutorialHand;
    public GameObject _heroScreenTutorialGlow;
    public GameObject _storeScreenTutorialHand;
    public GameObject _storeScreenTutorialGlow;
    public GameObject _shareReplayButton;

    public int _vungleExtraReward = 50;

    public int _adColonyExtraReward = 50;

    public GameObject[] _extraRewardsButton;

    public UILabel _playerCurrency;
    public UILabel _coinsCollected;
    public UILabel _pointsMade;

    void Start()
    {
        _specialOfferBanner.CheckForSpecialOffer();
        
        _shareReplayButton.SetActive(false);
        // Numbers use the format "#,##0", so 12345 shows as 12,345 in an English culture.
        _playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");

        if (RewardTracker.Instance != null)
        {
            _coinsCollected.text = RewardTracker.Instance.AmountOfCoinGained.ToString("#,##0");
            _pointsMade.text = RewardTracker.Instance.TotalDistanceAndPoints.ToString("#,##0") + LocaleManager.GetString("pts");
        }

        // Only a screen reached straight from the points animation counts as the end of a game
        // session.
        if (ScreenFlowRecorder.Instance.LastSceneName == "PointsAnimationScene")
        {
            SuggestedItemManager.Instance.NotifyTrigger("gameSessionFinished");

            // The friend check needs a non-null list and reads only its first entry; the topPlayer
            // trigger also needs more than two game sessions.
            if (SocialManager.Instance.FacebookConnectionManager.FriendsWithGame != null && SocialManager.Instance.FacebookConnectionManager.FriendsWithGame[0].IsPlayer)
            {
                if (PlayerSaveUtil.Instance.NumberOfGameSession > 2)
                {
                    SuggestedItemManager.Instance.NotifyTrigger("topPlayer");
                }
            }
        }
     

        // The hero hint shows first: the store hand appears only once the hero screen has been
        // visited, while the store glow shows either way.
        if (!PlayerSaveUtil.Instance.EverEnteredHeroScreen)
        {
            _heroScreenTutorialGlow.SetActive(true);
            _heroScreenTutorialHand.SetActive(true);
        }
        if (!PlayerSaveUtil.Instance.EverEnteredShop)
        {
            _storeScreenTutorialGlow.SetActive(true);
            if (PlayerSaveUtil.Instance.EverEnteredHeroScreen)
            {
                _storeScreenTutorialHand.SetActive(true);
            }
        }


        if (!PlayerSaveUtil.Instance.PlayerEverConnectedToFace)
            SuggestedItemManager.Instance.NotifyTrigger("playerSocialLifeLow");
        else
            SuggestedItemManager.Instance.NotifyTrigger("playerSocialLifeHigh");

        // currentHeroLevel and currentHeroInfo come from the same hero lookup.
        int currentHeroLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType((HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero).HeroLevel;
        HeroWalletInfo.HeroType heroType = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
        HeroWalletInfo currentHeroInfo = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(heroType);
        
        // Each of the three pairs sends exactly one trigger. Example: distance 250, 40 coins, a
        // hero below max level, no shield and the magnet not maxed sends
        // playerDiedShorterDistance, playerDieShortDistance and playerDiedPoor; distance 1200
        // sends the other three.
        if (ScreenFlowRecorder.Instance.LastSceneName == "PointsAnimationScene")
        {
            if (RewardTracker.Instance.DistanceRan <= 300 && currentHeroLevel < PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroType).HeroUpgradeLevels.Length)
                SuggestedItemManager.Instance.NotifyTrigger("playerDiedShorterDistance");
            else
                SuggestedItemManager.Instance.NotifyTrigger("playerDiedLongDistance");


            if (RewardTracker.Instance.DistanceRan < 1000 && currentHeroInfo.GetUpgradeLevel(HeroUpgrade.AttributeType.Shield) == 0)
                SuggestedItemManager.Instance.NotifyTrigger("playerDieShortDistance");
            else
                SuggestedItemManager.Instance.NotifyTrigger("playerDieLongerDistance");

            if (RewardTracker.Instance.DistanceRan < 500 && RewardTracker.Instance.AmountOfCoinGained < 70 && currentHeroInfo.GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet) < PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroType).MagnetCosts.Length)
                SuggestedItemManager.Instance.NotifyTrigger("playerDiedPoor");
            else
                SuggestedItemManager.Instance.NotifyTrigger("playerDiedRich");
        }


        // The buttons start hidden and show only when at least one video provider reports an ad
        // ready.
        SocialManager.Instance.FacebookConnectionManager.MoneyAdded += new Action(UpdateCurrency);
        foreach (var item in _extraRewardsButton)
        {
            item.SetActive(false);
        }
        if (Vungle.isAdvertAvailable() || AdColony.IsV4VCAvailable())
        {
            foreach (var item in _extraRewardsButton)
            {
                item.SetActive(true);
            }
        }
    }

    void UpdateCurrency()
    {
        _playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
    }

    void Awake()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Prefers the first provider and keeps its reward amount for the popup; with no ad ready the
    /// popup still appears and quotes 0 coins. The buttons are hidden after one use.
    /// </summary>
    void ExtraRewardsClicked()
    {
        AnaliticsManager.Instance.RegisterExtraRewards();
        int currency = 0;

        if (Vungle.isAdvertAvailable())
        {
            currency = _vungleExtraReward;
            AdsManager.Instance.VungleManager.VungleShowVideo(_vungleExtraReward, false);
        }
        else if (AdColony.IsV4VCAvailable())
        {
            currency = _adColonyExtraReward;
            AdsManager.Instance.AdColonyManager.ShowVideo();
        }

        PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("SponsorCurrencyTitle"), LocaleManager.GetString("SponsorCurrency") + " " + currency.ToString() + LocaleManager.GetString("SponsorCurrencyCoins"), LocaleManager.GetString("ok"), null, string.Empty);
        // Refreshes the label from the wallet as it stands when the video is requested.
        UpdateCurrency();

        foreach (var item in _extraRewardsButton)
        {
            item.SetActive(false);
        }
    }

    public void GoToBank()
    {
        IAPManager.Instance.AskForUpsell(0);
    }

    void OpenHeroesScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("HeroesScene");
    }

    void OpenShopScreen()
    {
        ScreenFlowRecorder.Instance.GoToLevel("StoreScene");
    }

    /// <summary>
    /// This and RestartGame both load Main and differ only in the StartGameAutomaticly value they
    /// set first.
    /// </summary>
    void OpenMainScreen()
    {
        ScreenFlowRecorder.Instance.StartGameAutomaticly = false;
        SuggestedItemManager.Instance.NotifyTrigger("mediaBrixNotSpendingMoney");
        ScreenFlowRecorder.Instance.GoToLevel("Main");
    }

    void ShareReplay()
    {
       
    }

    void RestartGame()
    {
        ScreenFlowRecorder.Instance.StartGameAutomaticly = true;
        SuggestedItemManager.Instance.NotifyTrigger("mediaBrixNotSpendingMoney");
        ScreenFlowRecorder.Instance.GoToLevel("Main");
    }


    /// <summary>
    /// Pairs with the MoneyAdded subscription in Start; delegate equality lets the new delegate
    /// remove it.
    /// </summary>
    void OnDestroy()
    {
        SocialManager.Instance.FacebookConnectionManager.MoneyAdded -= new Action(UpdateCurrency);
    }
}
