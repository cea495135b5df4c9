/*
 * Keeps the daily reward assets and a running server clock in one persistent object, created on
 * first use from a resource prefab. SetNewServerTime supplies the clock and ends the syncing
 * period. Each frame the clock advances by frame time and, while no game is running, every reward
 * is updated. Rewards report back through ActivationNotified and ActivationUsed, which set
 * AnyDailyActive and raise the events the button listens to.
 */
using UnityEngine;
using System;

public class DailyRewardsManager : MonoBehaviour 
{
    DateTime _serverTime;
    public DailyReward[] _dailyRewards;

    public Action DailyIsActive;
    public Action DailyIsInactive;

    bool _anyDailyActive;
    bool _lastGameStateRunning;

    static DailyRewardsManager _instance;
    /// <summary>
    /// Set once the object is destroyed so the getter stops creating a new manager; after that the
    /// getter may return null.
    /// </summary>
    static bool _isDestroying = false;

    /// <summary>
    /// Starts true, so rewards show Offline until the first SetNewServerTime. OnApplicationPause
    /// sets it again on resume.
    /// </summary>
    bool _isSyncingTime = true;

    public static DailyRewardsManager Instance
    {
        get
        {
            if(_instance == null  && !_isDestroying)
            {
                // The prefab is loaded and spawned on first access, and Start then keeps it across
                // scene loads.
                GameObject inGameDailyManagerGO = Instantiate(Resources.Load("DailyRewards/DailyRewardsManager")) as GameObject;
                _instance = inGameDailyManagerGO.GetComponent<DailyRewardsManager>();
            }
            return _instance;
        }
    }

    public DateTime ServerTime
    {
        get
        {
            return _serverTime;
        }
        set
        {
            _serverTime = value;
        }
    }

    public DailyReward[] DailyRewards
    {
        get
        {
            return _dailyRewards;
        }
    }

    public bool AnyDailyActive
    {
        get
        {
            return _anyDailyActive;
        }
    }

    public bool IsSyncingTime
    {
        get
        {
            return _isSyncingTime;
        }
    }

	// Use this for initialization
	void Start () 
    {
        foreach (DailyReward reward in _dailyRewards)
        {
            reward.StartReward();
        }

        DontDestroyOnLoad(this.gameObject);
	}

    public void SetNewServerTime(DateTime newTime)
    {
        _isSyncingTime = false;
        ServerTime = newTime;

        foreach (DailyReward reward in _dailyRewards)
        {
            // Only day 0 with an activation year of 1000 gets a first activation time, 23.99 hours
            // past the new server time, together with a notification.
            if (reward.DayId == 0 && reward.TimeForActivation.Year == 1000)
            {
                reward.TimeForActivation = newTime.AddHours(23.99f);
                AddRewardNotification(reward);
            }

            // Every reward is rechecked now that syncing has ended, so Offline days can become
            // Active or NextInLine.
            reward.CheckState();
        }

       SpecialOfferManager.Instance.AquireSpecialOffer(null);
    }

    public void AddRewardNotification(DailyReward reward)
    {
        string rewardTitle = LocaleManager.GetString("NewRewardNotification");
        DateTime now = DateTime.Now;
        // The delay is 23.99 hours from the device clock, about 86,364 seconds, truncated to whole
        // seconds by the cast.
        DateTime toScheduleNotification = now.AddHours(23.99f);

        TimeSpan timeRemaining = toScheduleNotification - now;

        PlayerSaveUtil.Instance.RewardNotification = EtceteraAndroid.scheduleNotification((long)timeRemaining.TotalSeconds, 
                                                                                          LocaleManager.GetString("GameName"), 
                                                                                          rewardTitle, rewardTitle, string.Empty);
    }

    public DailyReward GetNextDailyReward(int current)
    {
        // Linear search by DayId, so array order doesn't matter here. Returns null after the last
        // day.
        foreach (DailyReward reward in _dailyRewards)
        {
            if (reward.DayId == current + 1)
            {
                return reward; 
            }
        }

        return null;
    }

    public void ActivationNotified()
    {
        _anyDailyActive = true;
        if(DailyIsActive != null)
        {
            DailyIsActive();
        }
    }

    public void ActivationUsed()
    {
        _anyDailyActive = false;

        // Rechecking every reward refreshes their cards after a collection has changed
        // FurthestDaily.
        foreach (DailyReward daily in _dailyRewards)
        {
            daily.CheckState();
        }

        if (DailyIsInactive != null)
        {
            DailyIsInactive();
        }
    }

    public void UnlinkRewardsToUI()
    {
        foreach (DailyReward dailyReward in _dailyRewards)
        {
            dailyReward.UiHandler = null;
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // Rewards are not updated during a game, so their countdowns stall. When the game stops,
        // each countdown is recomputed once from the server time before updates resume.
        if(_lastGameStateRunning && (GameManager.Instance == null || !GameManager.Instance.IsGameRunning()))
        {
            _lastGameStateRunning = false;
            foreach (DailyReward daily in DailyRewards)
            {
                daily.UpdateTimeForActivation();
            }
        }

        if (GameManager.Instance == null || !GameManager.Instance.IsGameRunning())
        {
            foreach (DailyReward daily in DailyRewards)
            {
                daily.UpdateReward();
            }
        }
        else
        {
            _lastGameStateRunning = true;   
        }

        // The clock advances every frame, game or not, so CheckState's comparisons stay current.
        ServerTime = ServerTime.AddSeconds(Time.deltaTime);
	}

    void OnDestroy()
    {
        _isDestroying = true;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Coming back from the background invalidates the clock estimate until a new server time is set.
        if(!pauseStatus)
        {
            _isSyncingTime = true;
        }
    }

    public void OpenHeyZap()
    {
        AdsManager.Instance.HeyzapManager.ShowAd();
        PopupController.Instance().DismissPopUp();
    }

    void OpenChartBoost()
    {
        PopupController.Instance().DismissPopUp();
        AdsManager.Instance.ChartBoostManager.Load();
    }
}
