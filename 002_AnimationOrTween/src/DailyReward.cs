/*
 * Holds one day's reward as an asset and runs its state. CheckState compares the day with the
 * player's furthest daily, the network and the manager's server time to pick Locked, Offline,
 * NextInLine, Active or Collected, and ChangeState pushes that look onto the linked card. The
 * manager calls UpdateReward each frame, which rechecks the state and counts down the NextInLine
 * timer. Collecting through ActivateReward grants the item, moves the furthest day on, schedules
 * the next activation 23.99 hours ahead and saves.
 */
using UnityEngine;
using System;

public class DailyReward : ScriptableObject
{
    public int _dayId;
    public IAPProduct _iapReward;
    public StoreItem _rewardItem;
    public string _description = string.Empty;
    public GameObject _icon;

    DailyRewardUIHandler _uiHandler;
    /// <summary>
    /// Absolute moment the reward may become Active. It is compared with the manager's ServerTime,
    /// not the device clock.
    /// </summary>
    DateTime _timeForActivation;
    /// <summary>
    /// Countdown shown on the card. It is recomputed from the activation time at start, on entering
    /// NextInLine and after a game ends, and decremented by frame time in between.
    /// </summary>
    TimeSpan _timeRemaining;
    DailyRewardState _state = DailyRewardState.Unitialized;

    public int DayId
    {
        get
        {
            return _dayId;
        }
    }

    public IAPProduct IapReward
    {
        get
        {
            return _iapReward;
        }
    }

    public StoreItem RewardItem
    {
        get
        {
            return _rewardItem;
        }
    }

    public GameObject Icon
    {
        get
        {
            return _icon;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
    }

    public DailyRewardUIHandler UiHandler
    {
        get
        {
            return _uiHandler;
        }
        set
        {
            _uiHandler = value;
        }
    }

    public DailyRewardState State
    {
        get
        {
            return _state;
        }
    }

    public DateTime TimeForActivation
    {
        get
        {
            return _timeForActivation;
        }
        set
        {
            _timeForActivation = value;
        }
    }

    public void StartReward()
    {
        _timeRemaining = _timeForActivation - DailyRewardsManager.Instance.ServerTime;
        // Unitialized differs from every state CheckState picks, so the first check after this
        // always applies a look to the card, even without renewState.
        _state = DailyRewardState.Unitialized;
    }

    public void SetUIHandler(DailyRewardUIHandler handler)
    {
        _uiHandler = handler;
        // Checking right away gives a newly linked card the current look; without renewState,
        // nothing happens if the state is unchanged.
        CheckState();
    }

    public void CheckState(bool renewState = false)
    {
        // Example with FurthestDaily 3: days 4 and up are Locked, day 3 is Offline, Active or
        // NextInLine, and days 0 to 2 are Collected.
        if (DayId > PlayerSaveUtil.Instance.FurthestDaily)
        {
            ChangeState(DailyRewardState.Locked, renewState);
        }
        else if (DayId == PlayerSaveUtil.Instance.FurthestDaily)
        {
            // While offline, or while the manager waits for a fresh server time, the day shows
            // Offline. The guard means a renewState call doesn't reapply Offline when it already
            // holds.
            if(Application.internetReachability == NetworkReachability.NotReachable ||
               DailyRewardsManager.Instance.IsSyncingTime)
            {
                if(_state != DailyRewardState.Offline)
                {
                    ChangeState(DailyRewardState.Offline, renewState);
                }
            }
            else if (TimeForActivation.CompareTo(DailyRewardsManager.Instance.ServerTime) <= 0)
            {
                ChangeState(DailyRewardState.Active, renewState);
            }
            else
            {
                ChangeState(DailyRewardState.NextInLine, renewState);
            }
        }
        else
        {
            ChangeState(DailyRewardState.Collected, renewState);
        }
    }

    public void UpdateTimeForActivation()
    {
        _timeRemaining = _timeForActivation - DailyRewardsManager.Instance.ServerTime;
    }

    public void ActivateReward()
    {
        // An IAP product takes precedence; only without one is RewardItem checked as a boost or a
        // bank item.
        if (_iapReward != null)
        {
            IAPManager.Instance.PurchaseSucessfull(_iapReward, true);
        }
        else
        {
            StoreItemBoost boostStoreItem = RewardItem as StoreItemBoost;
            if (boostStoreItem != null)
            {
                PlayerSaveUtil.Instance.Wallet.AddBoost(boostStoreItem.BoostType, boostStoreItem.Quantity);
            }

            StoreItemBank bankStoreItem = RewardItem as StoreItemBank;
            if (bankStoreItem != null)
            {
                PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency + bankStoreItem.Quantity);
            }
        }

        // The popup is given the manager's object and the method name OpenHeyZap as its button
        // target.
        PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("DailyItemDeliveredTitle"), LocaleManager.GetString("DailyItemDelivered"), 
                                                           LocaleManager.GetString("OK"), DailyRewardsManager.Instance.gameObject, "OpenHeyZap");

        DailyReward nextDaily = DailyRewardsManager.Instance.GetNextDailyReward(_dayId);

        // Example: collecting day 2 of seven moves FurthestDaily to 3 and gives day 3 an
        // activation about 23 h 59 m 24 s ahead, so day 2 turns Collected and day 3 NextInLine. On
        // the last day there is no next reward, so FurthestDaily stays and the same day is
        // rescheduled.
        if (nextDaily != null)
        {
            PlayerSaveUtil.Instance.FurthestDaily += 1;
            nextDaily.TimeForActivation = DailyRewardsManager.Instance.ServerTime.AddHours(23.99f);
        }
        else
            TimeForActivation = DailyRewardsManager.Instance.ServerTime.AddHours(23.99f);

        // Indexes the array by FurthestDaily, so array order has to match DayId. ActivationUsed
        // then rechecks every reward and raises DailyIsInactive before the progress is saved.
        DailyRewardsManager.Instance.AddRewardNotification(DailyRewardsManager.Instance.DailyRewards[PlayerSaveUtil.Instance.FurthestDaily]);
        DailyRewardsManager.Instance.ActivationUsed();

        PlayerSaveUtil.Instance.Save();
    }

    public void ChangeState(DailyRewardState state, bool renewState = false)
    {
        // renewState forces an unchanged state to be reapplied; this is used when a new card is
        // linked.
        if (_state != state || renewState)
        {
            // Without a card the state is not recorded, so the same change is tried again on the
            // next check. In the Active case, ActivationNotified still runs on each such try.
            bool wasChanged = true;
            switch (state)
            {
                case DailyRewardState.Active:
                    if (_uiHandler != null)
                    {
                        _uiHandler.SetRewardActive();
                    }
                    else
                        wasChanged = false;

                    DailyRewardsManager.Instance.ActivationNotified();
                    break;

                case DailyRewardState.Locked:
                    if (_uiHandler != null)
                    {
                        _uiHandler.SetRewardLocked();
                    }
                    else
                        wasChanged = false;
                    break;

                case DailyRewardState.Collected:
                    if (_uiHandler != null)
                    {
                        _uiHandler.SetRewardCollected();
                    }
                    else
                        wasChanged = false;
                    break;

                case DailyRewardState.NextInLine:
                    // Entering NextInLine restarts the countdown from the activation time.
                    _timeRemaining = _timeForActivation - DailyRewardsManager.Instance.ServerTime;
                    if (_uiHandler != null)
                    {
                        _uiHandler.SetRewardNextInLine();
                    }
                    else
                        wasChanged = false;
                    break;

                case DailyRewardState.Offline:
                    if (_uiHandler != null)
                    {
                        _uiHandler.SetRewardOffline();
                    }
                    else
                        wasChanged = false;
                    break;
            }

            if (wasChanged)
            {
                _state = state;
            }
        }
    }

    public void UpdateReward()
    {
        // CheckState can move the reward to Active once ServerTime passes the activation time,
        // whether or not the countdown has reached zero.
        CheckState();

        //Updates Reward timmer if it's state is nextInLine
        if (_state == DailyRewardState.NextInLine)
        {
            // Example: at 60 frames per second, each call removes about 0.0167 seconds.
            _timeRemaining = _timeRemaining.Subtract(TimeSpan.FromSeconds(Time.deltaTime));

            if (_uiHandler != null)
            {
                _uiHandler.UpdateTimmerLabel(_timeRemaining);
            }

            if(_timeRemaining.TotalSeconds <= 0)
            {
                ChangeState(DailyRewardState.Active);
            }
        }
    }

    public enum DailyRewardState
    {
        Offline,
        Locked,
        NextInLine,
        Active,
        Collected,
        Unitialized
    }
}
