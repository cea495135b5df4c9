/*
 * Sends gameplay, store, social and mission analytics to Flurry on Android through one lazily
 * created component that persists across scenes. Instance builds the component from a Resources
 * prefab on first use, and Awake then starts the Flurry session once, choosing the API key by
 * platform. Most event methods read current values from other game singletons into a string
 * dictionary and pass it to RegisterFlurryEvent, which is the only caller of the Flurry logEvent
 * API. Counts such as coins, score and distance go through GetRangeInDecimals, so they are
 * reported as coarse text ranges rather than exact numbers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnaliticsManager : MonoBehaviour
{
    /// <summary>
    /// Filled in by StartSession just before the session is opened.
    /// </summary>
    private string _flurryKey = string.Empty;
    /// <summary>
    /// Guards StartSession so onStartSession is called at most once per manager component.
    /// </summary>
    private bool _flurryStarted = false;

    private bool _jailBroken = false;

    /// <summary>
    /// Static and set only by OnDestroy, so once true it stays true for the rest of the run.
    /// Instance then stops building a replacement, and calls made after the manager is gone do not
    /// spawn a new one.
    /// </summary>
    public static bool _isDestroying = false;

    private static AnaliticsManager _instance = null;
    public static AnaliticsManager Instance
    {
        get
        {
            // Unity's overloaded null check is true for a destroyed component too, so without the
            // _isDestroying flag a destroyed manager would be rebuilt here.
            if (_instance == null && !_isDestroying)
            {
                // Instantiating an active prefab runs the new component's Awake at once, so
                // StartSession runs before _instance is assigned on the next line.
                GameObject analiticsInGame = Instantiate(Resources.Load("Analitics/AnaliticsManager")) as GameObject;
                _instance = analiticsInGame.GetComponent<AnaliticsManager>(); 
                // Keeping the object across scene loads means this lazy creation runs only once
                // per run.
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    //Generic method so we keep the lowest coupling posible to Flurry
    public void RegisterFlurryEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        // A null dictionary selects the Flurry overload without parameters. An empty but non-null
        // dictionary still uses the parameter overload.
        if (parameters != null)
        {
            FlurryAndroid.logEvent(eventName, parameters, isTimed);
        }
        else
        {
            FlurryAndroid.logEvent(eventName, isTimed);
        }
    }

    public void RegisterEndGameEvent()
    {
        // Only the reward tracker is checked. If it is missing, no Gameplay_End event is logged at
        // all.
        if (RewardTracker.Instance != null)
        {
            Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
            eventMetadata.Add("RevivesUsed", RewardTracker.Instance.RevivesUsed.ToString());
            // Distance is truncated to an int and bucketed by hundreds in steps of five. For
            // example, 1780 becomes 17, then 15, giving "1500-2000".
            eventMetadata.Add("DistanceRan", GetRangeInDecimals((int)RewardTracker.Instance.DistanceRan, 2, isFive: true));
            // The whole minutes of the run, so a run of 1h05 reports "65".
            eventMetadata.Add("GameplayDuration", ((int)RewardTracker.Instance.GamePlayTimePassed.TotalMinutes).ToString());
            // Score is points plus distance, bucketed by thousands. For example, 45678 gives
            // "45000-46000".
            eventMetadata.Add("Score", GetRangeInDecimals((int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan), 3));
            eventMetadata.Add("ZombiesKilled", GetRangeInDecimals(RewardTracker.Instance.AmountOfZombiesKilled, 2));
            eventMetadata.Add("HeroUsed", PlayerSaveUtil.Instance.SelectedHero.ToString());
            eventMetadata.Add("PlayerLevel", PlayerSaveUtil.Instance.PlayerLevel().ToString());
            eventMetadata.Add("CoinsEarned", GetRangeInDecimals(RewardTracker.Instance.AmountOfCoinGained, 2));

            RegisterFlurryEvent("Gameplay_End", eventMetadata, isTimed: false);
        }
    }

    public void RegisterEndGoldDiggerGameEvent()
    {
        // With no gold digger session tracker, nothing is logged.
        if (GameGoldDiggerSessionTracker.Instance != null)
        {
            Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
            eventMetadata.Add("HeroUsed", PlayerSaveUtil.Instance.SelectedHero.ToString());
            eventMetadata.Add("CoinsEarned", GetRangeInDecimals(GameGoldDiggerSessionTracker.Instance.CoinQuantity, 2));
            // The timer is truncated toward zero before bucketing. For example, 37.9 becomes 37,
            // which drops to 0 and gives "0-100".
            eventMetadata.Add("TimeLeft", GetRangeInDecimals((int)GameGoldDiggerSessionTracker.Instance.Timer, 2));

            RegisterFlurryEvent("Gameplay_GoldDigger_End", eventMetadata, isTimed: false);
        }
    }

    public void RegisterMissionCompleteEvent(MissionInfo info)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        // The value is whatever MissionTracker reports for this mission, converted to text.
        eventMetadata.Add("CompletedByRequeriment", MissionTracker.Instance.MissionCompleted(info).ToString());

        RegisterFlurryEvent("Mission_complete", eventMetadata, isTimed: false);
    }

    public void RegisterMissionSkippedEvent(MissionInfo info)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("Mission id", info.MissionID);

        RegisterFlurryEvent("Mission_skipped", eventMetadata, isTimed: false);
    }

    public void RegisterConsumedItem(BoostWalletInfo.BoostType usedItem)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ConsumableType", usedItem.ToString());

        RegisterFlurryEvent("Consumable_used", eventMetadata, isTimed: false);
    }

    public void RegisterNoConsumedItens()
    {
    }

    public void RegisterLeaderboardViewd()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("LevelOfPlayerOnLeaderboard", PlayerSaveUtil.Instance.PlayerLevel().ToString());

        RegisterFlurryEvent("Leaderboard_Viewed", eventMetadata, isTimed: false);
    }

    public void RegisterShowOfferPressed()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        // The cast drops the fractional part of TotalAppUseTime. The key labels the value as
        // minutes.
        eventMetadata.Add("TotalTimeTillPressedShowOfferInMinutes", ((int)(PlayerSaveUtil.Instance.TotalAppUseTime)).ToString());

        RegisterFlurryEvent("Show_offers", eventMetadata, isTimed: false);
    }

    public void SuggestedItemAccepted(string itemSugestion)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ItemAcceptedOnSuggested", itemSugestion);

        RegisterFlurryEvent("Suggestion_Accepted", eventMetadata, isTimed: false);
    }

    public void SuggestedItemRejected(string itemSugestion)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ItemRejectedOnSuggested", itemSugestion);

        RegisterFlurryEvent("Suggestion_Rejected", eventMetadata, isTimed: false);
    }

    public void RegisterExtraRewards()
    {
        // Passing null metadata sends a timed event through the overload without parameters.
        RegisterFlurryEvent("Extra_reward_served", null, isTimed: true);
    }

    public void RegisterBannerTapped()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("LevelOfPlayerOnLeaderboard", PlayerSaveUtil.Instance.PlayerLevel().ToString());
        eventMetadata.Add("TotalTimeTillPressedBannerInMinutes", ((int)(PlayerSaveUtil.Instance.TotalAppUseTime)).ToString());

        RegisterFlurryEvent("Ad_banner_tapped", eventMetadata, isTimed: false);
    }

    public void RegisterAdDepleted(string adType)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("AdType", adType);
    }

    public void RegisterBankPressed()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        // The wallet amount is bucketed by hundreds. For example, 250 gives "200-300".
        eventMetadata.Add("TotalCoinsAtTheTime", GetRangeInDecimals(PlayerSaveUtil.Instance.Wallet.PlayerCurrency, 2));

        RegisterFlurryEvent("IAP_Menu_Tap", eventMetadata, isTimed: false);
    }

    public void RegisterIAPInitiated()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("LevelOfPlayerOnIAP", PlayerSaveUtil.Instance.PlayerLevel().ToString());
        eventMetadata.Add("TotalTimeTillPressedIAPInMinutes", ((int)(PlayerSaveUtil.Instance.TotalAppUseTime)).ToString());
        eventMetadata.Add("TotalCoinsAtTheTime", GetRangeInDecimals(PlayerSaveUtil.Instance.Wallet.PlayerCurrency, 2));

        RegisterFlurryEvent("IAP_initiated", eventMetadata, isTimed: false);
    }

    public void RegisterIAPCanceled()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("TotalCoinsAtTheTime", GetRangeInDecimals(PlayerSaveUtil.Instance.Wallet.PlayerCurrency, 2));

        RegisterFlurryEvent("IAP_cancelled", eventMetadata, isTimed: false);
    }

    public void RegisterIAPError(string error)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ErrorMessage", error);

        RegisterFlurryEvent("IAP_error", eventMetadata, isTimed: false);
    }

    public void RegisterDailyActivated(DailyReward reward)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        // DayOfActivation is added only while server time is not syncing, so some Daily_Activation
        // events carry two keys instead of three.
        if (!DailyRewardsManager.Instance.IsSyncingTime)
        {
            eventMetadata.Add("DayOfActivation", DailyRewardsManager.Instance.ServerTime.Date.ToString());
        }
        eventMetadata.Add("RewardOfDay", reward.DayId.ToString());
        eventMetadata.Add("LevelOfPlayerOnDailyActivation", PlayerSaveUtil.Instance.PlayerLevel().ToString());

        RegisterFlurryEvent("Daily_Activation", eventMetadata, isTimed: false);
    }

    public void RegisterGameCurrencyItemBought(StoreItem itemBought)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ItemPurchased", itemBought.ItemName);

        RegisterFlurryEvent("Game_currency_item_bought", eventMetadata, isTimed: false);
    }

    public void RegisterIAPPurchased(IAPProduct itemPurchased)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ItemPurchased", itemPurchased.ProductType.ToString());
        eventMetadata.Add("HeroOfItem", itemPurchased.HeroType.ToString());

        RegisterFlurryEvent("IAP_item_bought", eventMetadata, isTimed: false);
    }

    public void RegisterIAPUserProfile()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        // DateTime.Parse uses the current culture and throws FormatException if the stored string
        // cannot be parsed. In that case no event is sent.
        System.DateTime dateCreation = System.DateTime.Parse(PlayerSaveUtil.Instance.FirstAccessTime);
        // DateTime.Now is local time. The span is negative if the parsed time lies in the future.
        System.TimeSpan timePassedSinceFirstAccess = (System.DateTime.Now).Subtract(dateCreation);
        // The whole minutes passed, not only the 0 to 59 minutes part.
        int minutesPassedAfterCreation = (int)timePassedSinceFirstAccess.TotalMinutes;

        eventMetadata.Add("ConnectedToFacebook", PlayerSaveUtil.Instance.PlayerEverConnectedToFace.ToString());
        // The value is minutes since FirstAccessTime, computed above, whatever the key name says.
        eventMetadata.Add("MinutesSincePurchase", minutesPassedAfterCreation.ToString());
        eventMetadata.Add("PlayerLevel", PlayerSaveUtil.Instance.PlayerLevel().ToString());
        eventMetadata.Add("PlayerScore", PlayerSaveUtil.Instance.PlayerBestRecord.ToString());

        RegisterFlurryEvent("IAP_user_profile", eventMetadata, isTimed: false);
    }

    public void RegisterIAPUpsell(IAPProduct itemPurchased)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("ItemPurchased", itemPurchased.ProductType.ToString());
        eventMetadata.Add("LevelOfPlayerOnIAPPurchased", PlayerSaveUtil.Instance.PlayerLevel().ToString());

        RegisterFlurryEvent("Upsell_purchased", eventMetadata, isTimed: false);
    }

    public void RegisterVehicleUpgrade(VehicleWalletInfo.VehicleType type, int vehicleLevelPurchased)
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("LevelOfPlayerOnVehicleUpgrade", PlayerSaveUtil.Instance.PlayerLevel().ToString());
        eventMetadata.Add("VehicleTypeUpgraded", type.ToString());
        eventMetadata.Add("VehicleLevelUpgrade", vehicleLevelPurchased.ToString());

        RegisterFlurryEvent("Vehicle_upgrade", eventMetadata, isTimed: false);
    }

    public void RegisterFacebookLogin()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        eventMetadata.Add("TotalTimeTillLoginInMinutes", ((int)(PlayerSaveUtil.Instance.TotalAppUseTime)).ToString());

        RegisterFlurryEvent("FB_login", eventMetadata, isTimed: false);
    }

    public void RegisterFacebookShare()
    {
        Dictionary<string, string> eventMetadata = new Dictionary<string, string>();
        // This uses the same score formula and thousands bucket as the Score key of Gameplay_End.
        eventMetadata.Add("ScoreShared", GetRangeInDecimals((int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan), 3));
        eventMetadata.Add("PlayerLevel", PlayerSaveUtil.Instance.PlayerLevel().ToString());

        RegisterFlurryEvent("FB_share", eventMetadata, isTimed: false);
    }

    public void StartSession()
    {
        if (!_flurryStarted)
        {
            _flurryStarted = true;
            // The platform flag from SocialManager decides which of the two keys is used.
            if (SocialManager.Instance.IsAmazonPlatform)
            {
                _flurryKey = "YOUR_AMAZON_FLURRY_API_KEY";
            }
            else
            {
                _flurryKey = "YOUR_ANDROID_FLURRY_API_KEY";
            }

            FlurryAndroid.onStartSession(_flurryKey, false, false, false);
        }
    }

    /** 
    * Receives a number and the number of trailing digits to drop, and returns the range in between 
    * Ex: decimals: 1, num: 555 => 550 - 560
    * Ex: decimals: 3, num: 1 234 567 => 1 234 000 - 1 235 000
    * Ex: decimals: 3, num: 1 234 567 with parameter "isFive" at true => 1 230 000 - 1 235 000
    */
    private string GetRangeInDecimals(int num, int decimals, bool isFive = false)
    {
        //Drop up to "decimals" trailing digits
        int numNDecimals = 0;
        // Divides num by 10 at most `decimals` times and stops early once num reaches 0. With
        // decimals 2, 1234 becomes 12, and 7 becomes 0. Zero or negative input skips the loop and
        // stays unchanged, so 0 with decimals 2 gives "0-100".
        while (num > 0)
        {
            numNDecimals++;

            // The counter passes `decimals` only on the pass after the last allowed division, so
            // exactly `decimals` divisions happen when num is large enough.
            if (numNDecimals > decimals) { break; }

            num /= 10;
        }

        //Trasnform to only the number of decimals
        int lastDigit = 1;
        // lastDigit becomes 10 to the power of `decimals`, for example 100 for 2. It scales the
        // truncated quotient back to the original magnitude.
        for (int i = 0; i < decimals; i++)
        {
            lastDigit *= 10;
        }

        //Get multiples of 5 and its range
        if (isFive)
        {
            // Rounds the quotient down to a multiple of five using its last digit. For example, 12
            // becomes 10 and 17 becomes 15.
            int module = num % 10;

            if (module < 5)
            {
                num -= module;
            }
            else
            {
                num -= (module - 5);
            }
        }

        string startRange = (num * lastDigit).ToString();
        // The range is 5 × lastDigit wide when isFive is set and lastDigit wide otherwise. For
        // example, 15 with lastDigit 100 gives "1500-2000".
        string endRange = ((num + (isFive ? 5 : 1)) * lastDigit).ToString();

        startRange += "-" + endRange;

        return startRange;
    }

	// Use this for initialization
	void Awake () 
    {
        // Starting the session in Awake means Flurry is running as soon as the manager exists,
        // before any event method can be called through Instance.
        StartSession();
	}
	

    public void OnDestroy()
    {
        _isDestroying = true;
    }

}
