/*
 * Runs a timed gold digger bonus whose start time is kept in the player's save and checked against
 * the server time from DailyRewardsManager. CheckGoldDiggerAvaliability activates it when the
 * server time falls inside the window from the saved start to that start plus _duration hours, and
 * raises GoldDiggerAquired. Update counts the remaining time down while there is no GameManager or
 * it is at tap to start, and releases the bonus when the time runs out. Releasing it, or finding
 * the window already past, moves the next start _daysForActivation days past the server time and
 * reschedules the Android notifications.
 */
using System;
using UnityEngine;

public class GoldDiggerManager : MonoBehaviour
{
	public System.Action GoldDiggerAquired;
	public System.Action GoldDiggerReleased;

	[SerializeField]
	public float _daysForActivation = 2.0f;

	/// <summary>
	/// Length of the active window in hours, as applied with AddHours.
	/// </summary>
	public float _duration;

	DateTime _timePlusHours;

	private bool _goldDiggerActive = false;

	public float Duration
	{
		get { return _duration; }
	}
	
	
	public bool GoldDiggerActive
	{
		get { return _goldDiggerActive; }
	}
	
	TimeSpan _timeOutGoldDigger;
	
	public TimeSpan TimeOutGoldDigger
	{
		get { return _timeOutGoldDigger; } 	
	}
	
	DateTime _validTime;
	
	DateTime ValidTime
	{
		get {return _validTime; }	
	}
	
	static GoldDiggerManager _instance;
	
	public static GoldDiggerManager Instance {
		get {
			if (_instance == null && !_isDestroying) {
				// Loads the prefab from Resources on first use. Once OnDestroy has run, no new
				// instance is created.
				GameObject managerObject = Instantiate(Resources.Load("GoldDigger/GoldDiggerManager")) as GameObject;
				_instance = managerObject.GetComponent<GoldDiggerManager>();
				DontDestroyOnLoad(_instance);
			}
			
			return _instance;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(GameManager.Instance == null || GameManager.Instance.IsOnTapToStart())
		{
			// _timeOutGoldDigger is recomputed only in the else branch, so this test sees the
			// value from the last frame that computed it.
			if(_timeOutGoldDigger.TotalSeconds <= 0 && _goldDiggerActive)
			{
				ReleaseGoldDigger();
			}
			
			else
			{
				_timeOutGoldDigger = _timePlusHours - DailyRewardsManager.Instance.ServerTime;
				
			}
		}
	}
	
	
	public void ReleaseGoldDigger()
	{
		_goldDiggerActive = false;
		ResetGoldDiggerTime();
		
		if(GoldDiggerReleased != null)
			GoldDiggerReleased();	
		
	}

    public void CheckGoldDiggerAvaliability()
    {
		
		_timePlusHours = PlayerSaveUtil.Instance.GoldDiggerTimmer.AddHours( _duration );
		
		// Example: a saved start of 10:00 and a _duration of 2 give an active window for server
		// times strictly between 10:00 and 12:00. At 12:30 the else branch resets the start
		// instead.
		if(!_goldDiggerActive 
			&& DateTime.Compare(PlayerSaveUtil.Instance.GoldDiggerTimmer, DailyRewardsManager.Instance.ServerTime) < 0
			&& DateTime.Compare(DailyRewardsManager.Instance.ServerTime, _timePlusHours) < 0)
        {
        	_goldDiggerActive = true;
           
           _timeOutGoldDigger = _timePlusHours - DailyRewardsManager.Instance.ServerTime;
           
            
           if(GoldDiggerAquired!= null)
           		GoldDiggerAquired();
        }
        else if(DateTime.Compare(_timePlusHours, DailyRewardsManager.Instance.ServerTime) < 0)
        {
        	ResetGoldDiggerTime();
        }

    }
    
    void ResetGoldDiggerTime()
    {
    	PlayerSaveUtil.Instance.GoldDiggerTimmer = 
		DailyRewardsManager.Instance.ServerTime.AddDays(_daysForActivation);
		
		PostNotification();
    }
    
    
    
    void PostNotification()
    {
    	
    	// PATCH REINITIALIZE NOTIFICATION ON GOLD DIGGER START
    	CancelNotification(PlayerSaveUtil.Instance.Notification1);
    	
    	// This is always exactly _daysForActivation days; for example, 2 days gives 172800
    	// seconds.
    	TimeSpan dayOffset = DailyRewardsManager.Instance.ServerTime.AddDays(_daysForActivation) - DailyRewardsManager.Instance.ServerTime;
    	
    	EtceteraAndroid.scheduleNotification((long)dayOffset.TotalSeconds,
    										 LocaleManager.GetString("GameName"),
    										 LocaleManager.GetString("GoldDiggerIsHere"),
    										 LocaleManager.GetString("GoldDiggerIsHere"),
    										 string.Empty);
    	
    	// NEW NOTIFICATION	
    	
    	int minutes = (int)_duration * 60 - 120; // Duration is in hours, minus 2 hours in minutes
    	
    	// _duration is truncated to whole hours before the multiply. With 3 hours the leaving
    	// notice comes 60 minutes after the arrival one, and with 2 hours or less the two
    	// coincide.
    	if(minutes < 0)
    	{
    		minutes = 0;	
    	}
    	
    	dayOffset = dayOffset.Add(TimeSpan.FromMinutes(minutes));
    	
    	// The id is saved so that the next call can cancel this leaving notice before scheduling a
    	// new one.
    	PlayerSaveUtil.Instance.Notification1 = 
    		EtceteraAndroid.scheduleNotification((long)dayOffset.TotalSeconds,
    										 LocaleManager.GetString("GameName"),
    										 LocaleManager.GetString("GoldDiggerIsLeaving"),
    										 LocaleManager.GetString("GoldDiggerIsLeaving"),
    										 string.Empty);
    	
    }
    
    void CancelNotification(int notification)
    {
    	// -1 means no notification id is stored.
    	if(notification != -1)
    	{
    		EtceteraAndroid.cancelNotification(notification);
    	}
    }
    
   
	static bool _isDestroying = false;

	
	
	public void OnDestroy()
	{	
		_isDestroying = true;
	}
	
    
}
