using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRuntime;

// Ads, rate-us, analytics, game-service sign-in, reminders and the Adunion test screen, with the SDK
// stand-ins: ads ready and completed a frame later, sign-in signed out, Flurry and notifications logged.
public class AdsTests
{
    /// <summary>
    /// Splitting on the text gives one piece more than it has occurrences: "a;b;c" split on ";"
    /// gives three pieces, so 2. A log without the text gives one piece and so 0. Matches are
    /// counted without overlap.
    /// </summary>
    static int Count(string log, string text) => log.Split(text).Length - 1;

    static void Offline(Action act)
    {
        // The flag is cleared in finally, so a failing assertion inside the action still leaves
        // later code online.
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        try { act(); } finally { Environment.SetEnvironmentVariable("GAME_OFFLINE", null); }
    }

    // Main as the program reaches it, with the ad networks started and their first answers in.
    static AdsManager MainWithAds()
    {
        GameRuntime.Start("Main");
        var ads = AdsManager.Instance;
        Engine.Step();
        Engine.Step();
        return ads;
    }

    /// <summary>
    /// Reads the wallet in memory; the copy saved under PlayerWalletCurrency is checked separately
    /// where saving matters.
    /// </summary>
    static int Coins => PlayerSaveUtil.Instance.Wallet.PlayerCurrency;

    [Fact]
    public void SplashStartsEveryAdNetworkOnceOnline()
    {
        GameRuntime.Start("Splash");
        // Only these two frames are logged, so the check for letang covers the networks' start
        // from Splash, with nothing setting _letangAvailable.
        string log = Log(() => { Engine.Step(); Engine.Step(); });
        var ads = AdsManager.Instance;

        Assert.NotNull(ads.MediaBrixAdManager);
        Assert.NotNull(ads.AdBuddizManager);
        Assert.NotNull(ads.SomaManager);
        Assert.Contains("heyzap inited", log);
        Assert.True(ads.HeyzapManager.AdAvailable);
        Assert.True(ads.MediaBrixAdManager.MediabrixAvaliable);
        Assert.DoesNotContain("letang", log);

        // Two seconds carry Splash on to Main; the asserts after this show that the same
        // AdsManager object, still holding its HeyzapAdManager, outlived the scene load.
        Engine.Run(2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Same(ads, AdsManager.Instance);
        Assert.NotNull(ads.gameObject.GetComponent<HeyzapAdManager>());
    }

    [Fact]
    public void NoAdsStartsOnlyTheVideoNetworksAndNothingBeforeTheNetwork()
    {
        GameRuntime.Start();
        // Set before the first frame, so the start of the networks already sees the no-ads
        // purchase.
        PlayerSaveUtil.Instance.NoAdsBoost = true;
        var ads = AdsManager.Instance;
        // The first frame and the first video request both run offline, so the request finds no
        // video and logs the V4VC failure; the two frames after it run online.
        string offline = Log(() => Offline(() => { Engine.Step(); ads.AdColonyManager.ShowVideo(); }));
        Engine.Step();
        Engine.Step();
        string online = Log(() => { ads.AdColonyManager.ShowVideo(); ads.VungleManager.VungleShowVideo(0); });

        Assert.Contains("V4VC FAILED!", offline);
        Assert.Contains("AdColony: showing video ad", online);
        Assert.Contains("Vungle: showing incentivized ad", online);
        // With no-ads bought, the interstitial and reward networks stay unavailable even once
        // online, while both video networks show.
        Assert.False(ads.HeyzapManager.AdAvailable);
        Assert.False(ads.MediaBrixAdManager.MediabrixAvaliable);
    }

    [Fact]
    public void LetangStartsWhenAvailableAndShowsEachAdPoint()
    {
        GameRuntime.Start();
        var ads = AdsManager.Instance;
        // Forced before the first frame so that Letang starts with the other networks.
        ads._letangAvailable = true;
        var letang = ads.LetangManager;
        string log = Log(() =>
        {
            Engine.Step();
            letang.ShowGameStartAd();
            letang.ShowGamePauseAd();
            letang.ShowGameExitAd();
            letang.ShowGameGiftAd();
            letang.ShowGameDefaultAd();
            letang.ShowBannerAd();
        });

        Assert.Contains("com.letang.adunion.JoyAd4Unity.InitAdunionUnity", log);
        foreach (string point in new[] { "gamestart", "gamepause", "gameexit", "gamegift", "gamedefault" })
            Assert.Contains("JoyAd4Unity.ShowAd(\"" + point + "\")", log);
        // ShowBannerAd gets 7 here, whereas the Adunion screen passes 6.
        Assert.Contains("JoyAd4Unity.ShowBannerAd(7)", log);
    }

    [Fact]
    public void OpenHeyZapShowsAnInterstitialFromTheAdsObjectAndTheDailyReward()
    {
        var ads = MainWithAds();
        int viewed = 0;
        ads.HeyzapManager.AdViewd += () => viewed++;

        string log = Log(() =>
        {
            // One interstitial comes from the message sent by name to the ads object and the other
            // from the daily rewards; the Step lets both queued viewed answers arrive, hence 2 and
            // 2.
            GameObject.Find("AdsManager(Clone)").SendMessage("OpenHeyZap");
            DailyRewardsManager.Instance.OpenHeyZap();
            Engine.Step();
        });

        Assert.Equal(2, Count(log, "Heyzap: showing interstitial (KAZ)"));
        Assert.Equal(2, viewed);
    }

    [Fact]
    public void InterstitialFallsBackToChartboostThenAdBuddizButNotForARevive()
    {
        GameRuntime.Start();
        var ads = AdsManager.Instance;
        string log = null;
        Offline(() =>
        {
            // The networks start offline, and Chartboost and AdBuddiz are then started directly so
            // that both fallbacks exist.
            Engine.Step();
            ads.InitAdsNetworks(AdsManager.AdType.ChartBoost);
            ads.InitAdsNetworks(AdsManager.AdType.AdBuddiz);
            log = Log(() =>
            {
                // Heyzap has no ad offline, so this request falls to Chartboost, which logs its
                // loading once and shows.
                ads.HeyzapManager.ShowAd();
                Engine.Step();
                // Reporting Chartboost's cache failure for the Default location moves the show on
                // to AdBuddiz, which must come after Chartboost in the log.
                ads.ChartBoostManager.CacheAdfailed("Default");
                // A revive request must not fall back: the loading count stays at 1, and the
                // request itself clears the flag.
                ads.HeyzapManager.IsRevive = true;
                ads.HeyzapManager.ShowAd();
                Engine.Step();
            });
        });

        Assert.Equal(1, Count(log, "loading a chartboostAd"));
        Assert.Contains("Chartboost: showing interstitial", log);
        Assert.Contains("AdBuddiz: showing ad", log);
        Assert.True(log.IndexOf("Chartboost: showing") < log.IndexOf("AdBuddiz: showing"));
        Assert.False(ads.HeyzapManager.IsRevive);
    }

    [Fact]
    public void RewardedVideosPayTheirCoinsSaveAndReportCompletion()
    {
        var ads = MainWithAds();
        int completed = 0;
        ads.VungleManager.VideoCompleted += () => completed++;
        ads.AdColonyManager.VideoCompleted += () => completed++;
        int coins = Coins;

        // 50 coins come from Vungle and 30 from AdColony's LocalReward. Each is paid when its
        // completion answer runs on the following Step, so the wallet rises by 80 both in memory
        // and in PlayerPrefs.
        ads.VungleManager.VungleShowVideo(50);
        Engine.Step();
        ads.AdColonyManager.LocalReward = 30;
        ads.AdColonyManager.ShowVideo();
        Engine.Step();

        Assert.Equal(coins + 80, Coins);
        Assert.Equal(coins + 80, PlayerPrefs.GetInt("PlayerWalletCurrency"));
        Assert.Equal(2, completed);
    }

    [Fact]
    public void MediaBrixRewardAdPays200OnceWithAPopup()
    {
        var ads = MainWithAds();
        var mb = ads.MediaBrixAdManager;
        int rewarded = 0;
        mb.RewardChanged += () => rewarded++;
        int coins = Coins;

        mb.StartMediaBrixRewards();
        Engine.Step();
        mb.ShowRewardAd();
        Engine.Step();
        // A second confirmation sent by hand must not pay again: the total rises by 200 once and
        // RewardChanged fires once.
        mb.OnAdRewardConfirmation("again");

        Assert.Equal(coins + 200, Coins);
        Assert.Equal(1, rewarded);
        Assert.Contains("200", PopupController.Instance()._mainTextLabel.text);
        Assert.True(PopupController.Instance().gameObject.activeSelf);
    }

    [Fact]
    public void AFailedVideoPaysNothingAndShowsAdsFailed()
    {
        var ads = MainWithAds();
        int coins = Coins;
        ads.AdColonyManager.LocalReward = 30;

        // The failed result is delivered directly, without a show, with LocalReward set so that
        // any payout would be visible.
        ads.AdColonyManager.OnV4VCResult(false, string.Empty, 0);

        Assert.Equal(coins, Coins);
        Assert.Equal(LocaleManager.GetString("AdsFailed"), PopupController.Instance()._mainTextLabel.text);
        Assert.True(PopupController.Instance().gameObject.activeSelf);
    }

    [Fact]
    public void ReviveVideosPayNoCoinsButReportTheView()
    {
        var ads = MainWithAds();
        int viewed = 0, completed = 0;
        ads.VungleManager.AdViewd += () => viewed++;
        ads.AdColonyManager.AdViewd += () => viewed++;
        // Only Vungle's completion is counted here, so 0 shows that a revive view fires AdViewd
        // but not VideoCompleted.
        ads.VungleManager.VideoCompleted += () => completed++;
        int coins = Coins;

        // The second argument marks a revive; 50 is offered, but none of it may reach the wallet.
        ads.VungleManager.VungleShowVideo(50, true);
        Engine.Step();
        ads.AdColonyManager.IsRevive = true;
        ads.AdColonyManager.LocalReward = 30;
        ads.AdColonyManager.ShowVideo();
        Engine.Step();

        Assert.Equal(coins, Coins);
        Assert.Equal(2, viewed);
        Assert.Equal(0, completed);
        // The finished view clears the revive flag, so the next video is a normal one.
        Assert.False(ads.VungleManager.IsRevive);
    }

    [Fact]
    public void RateUsAsksForAReviewAndCountsOnlyALongTripAsRated()
    {
        var mb = MainWithAds().MediaBrixAdManager;

        string log = Log(() => mb.RateUs());
        // Pausing stands for leaving the game for the store. Two seconds away is not counted as a
        // rating while the six seconds below are, so the threshold lies between them.
        Engine.Pause(true);
        Engine.Run(2f);
        Engine.Pause(false);
        Assert.Contains("Review prompt: " + LocaleManager.GetString("RateusTitle"), log);
        Assert.Contains("(Google Play)", log);
        Assert.False(PlayerSaveUtil.Instance.RatedUs);

        mb.RateUs();
        Engine.Pause(true);
        Engine.Run(6f);
        Engine.Pause(false);
        Assert.True(PlayerSaveUtil.Instance.RatedUs);
        // Once rated, RateUs asks for no review again.
        Assert.DoesNotContain("Review prompt", Log(() => mb.RateUs()));
    }

    [Fact]
    public void AnalyticsStartsItsSessionOnceBeforeTheFirstEventAndKeepsLoggingAcrossScenes()
    {
        string log = Log(() =>
        {
            GameRuntime.Start("Main");
            Engine.Step();
            AnaliticsManager.Instance.RegisterExtraRewards();
            Engine.Step();
            Engine.Load("AdunionEntry");
            AnaliticsManager.Instance.SuggestedItemAccepted("Shop");
            Engine.Step();
        });

        // The first Flurry line of the whole run, game start included, must be the session start.
        // The count below shows that the change of scene to AdunionEntry did not start a second
        // session.
        Assert.StartsWith("Flurry: session started", log.Split('\n').First(l => l.StartsWith("Flurry: ")));
        Assert.Contains("Flurry: Extra_reward_served {} (timed)", log);
        Assert.Contains("Flurry: Suggestion_Accepted {ItemAcceptedOnSuggested=Shop}", log);
        Assert.Equal(1, Count(log, "Flurry: session started (YOUR_ANDROID_FLURRY_API_KEY)"));
    }

    [Fact]
    public void IapUserProfileReportsAllTheMinutesSinceTheFirstAccess()
    {
        GameRuntime.Start();
        DateTime yesterday = DateTime.Today.AddDays(-1);
        // ToLongDateString keeps only the day, so the first access reads as yesterday's midnight;
        // at 10:30 today that is 34.5 hours, or 2070 minutes.
        PlayerPrefs.SetString("FirstAcessTime", yesterday.ToLongDateString());
        Engine.Load("Main");
        string log = Log(() => AnaliticsManager.Instance.RegisterIAPUserProfile());
        int minutes = int.Parse(System.Text.RegularExpressions.Regex.Match(log, "MinutesSincePurchase=(\\d+)").Groups[1].Value);
        // The game measures a moment before the test does and both truncate, so its figure may be
        // one minute lower than the test's.
        Assert.InRange(minutes, (int)(DateTime.Now - yesterday).TotalMinutes - 1, (int)(DateTime.Now - yesterday).TotalMinutes);
    }

    [Fact]
    public void SignInFailsSignedOutOnEitherServiceAndRunsOnce()
    {
        GameRuntime.Start();
        var social = SocialManager.Instance;
        string log = Log(() =>
        {
            // Initialised twice with frames in between, yet authentication is attempted only once.
            social.InitAllSocialNetwords();
            Engine.Step();
            Engine.Step();
            social.InitAllSocialNetwords();
            Engine.Step();
        });
        Assert.Equal(1, Count(log, "PlayServices will authenticate"));
        Assert.DoesNotContain("Error", log);
        Assert.False(GooglePlayServicesControl.Instance.IsAuthenticated());

        // Switching the platform flag sends InitPlayServices to GameCircle, which also answers
        // signed out without an error.
        social._isAmazonPlatform = true;
        log = Log(() => { social.InitPlayServices(); Engine.Step(); });
        Assert.Contains("GameCircle: no player signed in", log);
        Assert.False(AmazonGameCircleControl.Instance.IsAuthenticated());
        Assert.DoesNotContain("Error", log);
    }

    [Fact]
    public void RemindersAreScheduledAndTheGoldDiggerOnesRescheduled()
    {
        GameRuntime.Start("Splash");
        string daily = Log(() => DailyRewardsManager.Instance.AddRewardNotification(null));
        // The class [34] accepts 86363 or 86364 seconds, so the delay may be measured on either
        // side of a second's tick.
        Assert.Matches("Notification scheduled: " + LocaleManager.GetString("GameName") + " / A new reward is waiting! in 8636[34]s", daily);
        Assert.Equal(1, PlayerSaveUtil.Instance.RewardNotification);

        // Released twice. The first release schedules both gold digger reminders, at 172800 s (48
        // h) and 187200 s (52 h), and cancels nothing. The second cancels notification 3 before
        // scheduling again.
        string first = Log(() => GoldDiggerManager.Instance.ReleaseGoldDigger());
        string second = Log(() => GoldDiggerManager.Instance.ReleaseGoldDigger());

        Assert.Contains(LocaleManager.GetString("GoldDiggerIsHere") + " in 172800s", first);
        Assert.Contains(LocaleManager.GetString("GoldDiggerIsLeaving") + " in 187200s", first);
        Assert.DoesNotContain("cancelled", first);
        Assert.Contains("Notification cancelled: 3", second);
        Assert.Equal(5, PlayerSaveUtil.Instance.Notification1);
    }

    [Fact]
    public void AdunionScreenShowsEachAdPointAndTheBackKeyQuits()
    {
        string log = Log(() =>
        {
            GameRuntime.Start("AdunionEntry");
            // Buttons are pressed by their captions; the banner from this screen passes 6.
            Engine.PressGui("Show game start ad");
            Engine.PressGui("Show banner ad");
            Engine.Step();
        });
        Assert.Contains("JoyAd4Unity.InitAdunionUnity", log);
        Assert.Contains("JoyAd4Unity.ShowAd(\"gamestart\")", log);
        Assert.Contains("JoyAd4Unity.ShowBannerAd(6)", log);

        // The back key tears the ads down and asks the application to quit.
        log = Log(() => { Engine.PressKey(KeyCode.Escape); Engine.Step(); });
        Assert.Contains("JoyAd4Unity.DestroyAds()", log);
        Assert.True(Engine.QuitRequested);
    }
}
