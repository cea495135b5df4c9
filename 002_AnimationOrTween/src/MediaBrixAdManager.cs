/*
 * Wraps the MediaBrix ad plugin with one loaded-ad slot per ad type (zone, flex, views, rewards).
 * InitMediabrix chooses the Amazon or Android placement IDs, starts the plugin and asks a server
 * whether zone ads may be used. A Start* method fills the locale text dictionary, records which
 * type was requested and loads that placement. The plugin callbacks (OnStarted, OnAdReady,
 * OnAdUnavailable, onError, OnAdClosed, OnAdRewardConfirmation) read that recorded type to set
 * flags, fall back from rewards to zone, and raise the public actions. A later Show* call plays
 * the loaded ad. OnApplicationPause pauses and resumes the plugin and also checks the time spent
 * away after a rate-us request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MediaBrixAdManager : MonoBehaviour
{
	/// <summary>
	/// Key/value text handed to MediabrixPlugin.Load; each SetUp*Vars method clears it and refills
	/// it for one ad type, so it holds only the entries for the most recent request.
	/// </summary>
	public Dictionary<string,string> _mbStrings;
	/// <summary>
	/// Set only by OnStarted; every Start* method checks it and raises AdCanceled at once while it
	/// is false.
	/// </summary>
	private bool _mediabrixAvaliable;
	/// <summary>
	/// Each of these four is set by OnAdReady for the type last requested, and cleared by the
	/// matching Show* method after any show attempt, so one load allows at most one show.
	/// </summary>
	private bool _zoneAvaliable;
	private bool _flexAvaliable;
	private bool _rewardAvaliable;
	private bool _viewAvaliable;
	/// <summary>
	/// Set together with a views or rewards ready flag and used up by OnAdRewardConfirmation, so
	/// only one confirmation per loaded ad raises RewardChanged.
	/// </summary>
	private bool _rewardGranted;
	
	/// <summary>
	/// Type of the pending request; None is only the starting value, before any Start* call.
	/// </summary>
	public enum MediaBrixAdType
	{
		Flex,
		View,
		Reward,
		Zone,
		None,
	}

	//events
	public System.Action AdFinished;
	/// <summary>
	/// Raised from OnAdRewardConfirmation, and only while RewardGranted is set.
	/// </summary>
	public System.Action RewardChanged;
	public System.Action AdCanceled;
	/// <summary>
	/// Raised when a load ends, whether the ad is ready (OnAdReady) or unavailable
	/// (OnAdUnavailable).
	/// </summary>
	public System.Action AdResponseRecieved;
	
	//rate us things..
	private bool _startingRateUs;
	private const string rateUsTitle = "RateusTitle";
	private const string rateUs = "Rateus";
	/// <summary>
	/// True from a successful Show* call until OnAdClosed, onError or onServiceNotReady clears it;
	/// on resume, RestartAd uses it to detect an ad that never reported closing.
	/// </summary>
	private bool _duringAd;
	/// <summary>
	/// Real time (Time.realtimeSinceStartup) when the app paused after a rate-us request; compared
	/// on resume.
	/// </summary>
	private float _timeWhenLeftForRate;
	
	/// <summary>
	/// Starts true and is changed only by CheckIfMediabrixPaidUs. While true, StartMediaBrixZone
	/// and ShowZoneAd are redirected to flex, so zone placements stay unused.
	/// </summary>
	private bool _fuckUsOverBlocker = true;
	
	public static  string serverURL="http://mobile15.mediabrix.com/manifest";
	public static  string appID="YOUR_MEDIABRIX_APP_ID";
	
	public static  string AmazonAppID="YOUR_MEDIABRIX_APP_ID";
	
	//VARIABLES
	private const  string AmazonViewsIdentifier="kindle_views";
	private const  string AmazonFlexIdentifier="kindle_flex";
	private const  string AmazonRewardsIdentifier="kindle_rewards";
	private const  string AmazonZoneIdentifier="Android_UA";
	
	private const  string AndroidViewsIdentifier="Android_Views";
	private const  string AndroidFlexIdentifier="Android_Flex";
	private const  string AndroidRewardsIdentifier="Android_Rewards";
	private const  string AndroidZoneIdentifier="Android_UA";
	
	/// <summary>
	/// Placement IDs, filled by InitMediabrix from the Amazon or Android constants; they stay empty
	/// until InitMediabrix runs.
	/// </summary>
	string FlexID=string.Empty;
	string ViewsID=string.Empty;
	string RewardID=string.Empty;
	string ZoneID=string.Empty;
		
	string _lastRewrad="0";
	
	/// <summary>
	/// The plugin callbacks carry no ad type, so this records the last Start* request and decides
	/// which flags OnAdReady, OnAdClosed and the error handlers touch. If a second Start* runs
	/// before the first load answers, the answer is attributed to the second.
	/// </summary>
	private MediaBrixAdType  _adTypeToCall=MediaBrixAdType.None;
	
	public bool MediabrixAvaliable 
	{
		get { return _mediabrixAvaliable; }
		set { _mediabrixAvaliable = value; }
	}
	
	public bool ZoneAvaliable 
	{
		get { return _zoneAvaliable; }
		set { _zoneAvaliable = value; }
	}
	
	public bool FlexAvaliable 
	{
		get { return _flexAvaliable; }
		set { _flexAvaliable = value; }
	}
	
	public bool RewardAvaliable 
	{
		get { return _rewardAvaliable; }
		set { _rewardAvaliable = value; }
	}
	
	public bool ViewAvaliable 
	{
		get { return _viewAvaliable; }
		set { _viewAvaliable = value; }
	}
	
	/// <summary>
	/// Setting this from outside can enable or block the next OnAdRewardConfirmation.
	/// </summary>
	public bool RewardGranted 
	{
		get { return _rewardGranted; }
		set { _rewardGranted = value; }
	}
	
	// Use this for initialization
	/// <summary>
	/// Inits the mediabrix.
	/// </summary>
	public void InitMediabrix()
	{
		// Resume is called before Initialize, so the plugin starts out in its resumed state.
		MediabrixPlugin.Resume();
		
		
		//get amazon or android id
		if(SocialManager.Instance.IsAmazonPlatform)
		{
			// Amazon builds use the kindle placements; every other build uses the Android ones.
			FlexID=AmazonFlexIdentifier;
			ViewsID=AmazonViewsIdentifier;
			RewardID=AmazonRewardsIdentifier;
			ZoneID=AmazonZoneIdentifier;
		}
		else
		{
			FlexID=AndroidFlexIdentifier;
			ViewsID=AndroidViewsIdentifier;
			RewardID=AndroidRewardsIdentifier;
			ZoneID=AndroidZoneIdentifier;
		}
		
		// Created here, ahead of Initialize, so the dictionary exists before OnStarted enables the
		// Start* methods that clear and fill it.
		_mbStrings=new Dictionary<string, string>();
		
		if(SocialManager.Instance.IsAmazonPlatform)
			MediabrixPlugin.Initialize(serverURL,AmazonAppID,name);
		else
		{
			Debug.Log("will init MB");
			MediabrixPlugin.Initialize(serverURL,appID,name);
		}
		
		// The server check runs after Initialize and does not delay it; until the check answers,
		// the zone-to-flex redirect stays on.
		StartCoroutine(CheckIfMediabrixPaidUs());
	
	}
	
	/// <summary>
	/// Decides whether zone ads may be used. With no network or a request error the flag keeps its
	/// current value, which is true unless an earlier check cleared it.
	/// </summary>
	private  IEnumerator CheckIfMediabrixPaidUs()
	{
		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{	
			WWW mbPaid=new WWW("http://www.gamestudio.example/files/mbPaid.php");
			
			yield return mbPaid;
			
			if(mbPaid.error==null)
			{
				Debug.Log(mbPaid.text);
				
				Debug.Log("got server text: "+mbPaid.text);
				
				// The exact reply "false" keeps zone ads redirected to flex; any other reply,
				// including an empty one, allows zone ads.
				if(mbPaid.text.Equals("false"))
				{
					_fuckUsOverBlocker=true;
				}
				else
				{
					_fuckUsOverBlocker=false;
				}
				
			}
		}
	}
	#region REGION: CALL MEDIA BRIX
	
	
	/// <summary>
	/// Requests a zone ad, or a flex ad instead while the server flag is on; ShowZoneAd applies the
	/// same redirect, so the request type and the shown placement stay matched.
	/// </summary>
	public void StartMediaBrixZone()
	{
		Debug.Log("starting zone: "+ZoneID);
		
		if(_mediabrixAvaliable)
		{
			if(_fuckUsOverBlocker)
			{
				StartMediaBrixFlex();
			}
			else
			{
				
				Debug.Log("avaliable, asked for a load");
				
				// Record the type before Load, because OnAdReady or OnAdUnavailable may arrive for
				// this request and must know its type.
				_adTypeToCall=MediaBrixAdType.Zone;
				
				SetUpZoneVars();
				
				MediabrixPlugin.Load(ZoneID,_mbStrings);
				
			}
		
		}
		else
		{
			// With no service, listeners get AdCanceled right away and no request is recorded.
			if(AdCanceled!=null)
				AdCanceled();
			
			Debug.Log("media brix not avaliable");
		}
	}
	
	public void StartMediaBrixFlex()
	{
		Debug.Log("starting flex");
		
		if(_mediabrixAvaliable)
		{
				
			Debug.Log("avaliable, asked for a load");
			
			// Same pattern as the zone request, without the server-flag check.
			_adTypeToCall=MediaBrixAdType.Flex;
			
			SetUpFlexVars();
			
			MediabrixPlugin.Load(FlexID,_mbStrings);
			
		}
		else
		{
			if(AdCanceled!=null)
				AdCanceled();
			
			Debug.Log("media brix not avaliable");
		}
	}
	
	public void StartMediaBrixViews()
	{
		if(_mediabrixAvaliable)
		{
			Debug.Log("starting media brix View");
			
			_adTypeToCall=MediaBrixAdType.View;
			
			SetUpViewsVars();
			
			MediabrixPlugin.Load(ViewsID,_mbStrings);
		}
		else
		{
			if(AdCanceled!=null)
				AdCanceled();
			
			Debug.Log("media brix not avaliable");
		}
	}
	
	public void StartMediaBrixRewards()
	{
		if(_mediabrixAvaliable)
		{
			Debug.Log("starting media Reward");
			
			// A failed rewards request falls back to a zone request in onError and
			// OnAdUnavailable.
			_adTypeToCall=MediaBrixAdType.Reward;
			
			SetUpRewardsVars();
			
			MediabrixPlugin.Load(RewardID,_mbStrings);
		}
		else
		{
			if(AdCanceled!=null)
				AdCanceled();
			
			Debug.Log("media brix not avaliable");
		}
	}
	
	#endregion

	
	public void RateUs()
	{
		// Asks at most once: after OnApplicationPause marks RatedUs, this does nothing.
		if(!PlayerSaveUtil.Instance.RatedUs)
		{
			Debug.Log("asked for review");
			EtceteraAndroid.askForReviewNow(LocaleManager.GetString(rateUsTitle),LocaleManager.GetString(rateUs),SocialManager.Instance.IsAmazonPlatform);
			
			// Tells OnApplicationPause that the next pause and resume come from the review prompt.
			_startingRateUs=true;
		}
	}
	
	#region REGION: ARBITATRARY METHODS
	
	public void UnlockMediaBrixRevive()
	{
		PlayerSaveUtil.Instance.UnlockedSponsorRevive=true;	
	}
	
	public void GrantMediaBrixRevive()
	{
		// A revive is granted only if one was unlocked first; otherwise the call has no effect.
		if(PlayerSaveUtil.Instance.UnlockedSponsorRevive)
		{
			PlayerSaveUtil.Instance.GrantedAdRevive=true;	
		}
	}
	
	public void OpenChartBoost()
	{
		AdsManager.Instance.ChartBoostManager.Load();
	}
	
	public void OpenHeyZap()
	{
		AdsManager.Instance.HeyzapManager.ShowAd();
	}
	
	/// <summary>
	/// Zone, flex and reward popups hand the request to ScreenFlowRecorder, while views loads at
	/// once through AdsManager's instance of this manager.
	/// </summary>
	public void OpenMediaBrixZone()
	{
		Debug.Log("popup zone reached");
		ScreenFlowRecorder.Instance.PlaceMediabrixAdsInLoading(MediaBrixAdType.Zone);
	}
	
	public void OpenMediaBrixFlex()
	{
		Debug.Log("popup flex reached");
		ScreenFlowRecorder.Instance.PlaceMediabrixAdsInLoading(MediaBrixAdType.Flex);
	}
	
	public void OpenMediaBrixViews()
	{
		Debug.Log("popup views reached");
		AdsManager.Instance.MediaBrixAdManager.StartMediaBrixViews();
		
	}
	
	public void OpenMediaBrixReward()
	{
		Debug.Log("popup rewards reached");
		ScreenFlowRecorder.Instance.PlaceMediabrixAdsInLoading(MediaBrixAdType.Reward);
	}

	#endregion
	
	#region REGION: MBEVENTS
	/// <summary>
	/// Executed when the mediaBrix service is ready to show ads
	/// </summary>
	/// <param name="message">
	/// empty
	/// </param>
    public void OnStarted(string message)
    {
		// Only this callback makes the Start* methods usable.
		_mediabrixAvaliable=true;
		
		Debug.Log("onServiceReady :"+message);
    }
    /// <summary>
	/// Executed when an error occurs when trying to show an add
	/// </summary>
	/// <param name="message">
	/// Error message
	/// </param>
	public void onError(string message)
    {
		Debug.Log("onError: " + message);		
		
		_duringAd=false;
		Debug.Log("during ad false");
		
		// Rewards errors retry as zone (or flex while the server flag is on); StartMediaBrixZone
		// raises AdCanceled itself if the service is down.
		if(_adTypeToCall==MediaBrixAdType.Reward)
		{
			StartMediaBrixZone();
		}
		else
			if(AdCanceled!=null)
				AdCanceled();
    }
	/// <summary>
	/// Executed when an error occurs when trying to initialize the mediabrix service
	/// </summary>
	/// <param name="message">
	/// Error message
	/// </param>
	public void onServiceNotReady(string message)
    {
		// Clears the during-ad flag but leaves availability unchanged, so Start* calls keep
		// raising AdCanceled.
		_duringAd=false;
		Debug.Log("during ad false");
		Debug.Log("onServiceNotReady :"+message);
    }
	
	public void SetUpZoneVars()
	{
		// Clear first: Dictionary.Add throws on a key that is already present, and every SetUp
		// method reuses the same keys.
		_mbStrings.Clear();
		_mbStrings.Add("title",LocaleManager.GetString("MBZoneTitleText"));
        _mbStrings.Add("loadingText", LocaleManager.GetString("MBZoneLoadingText"));
	}
	
	public void SetUpFlexVars()
	{
		_mbStrings.Clear();
	
		_mbStrings.Add("title",LocaleManager.GetString("MBFlexTitleText"));
        _mbStrings.Add("loadingText", LocaleManager.GetString("MBFlexLoadingText"));
		
	}
	
	public  void SetUpRewardsVars()
	{
		// When a GameGoldDiggerManager instance exists, the GoldDigger-specific text keys are
		// used; the icon entry is the same in both branches.
		if(GameGoldDiggerManager.Instance!=null)
		{
			_mbStrings.Clear();
			_mbStrings.Add("achievementText", LocaleManager.GetString("MBGoldDiggerRewardsAchievementText"));
	        _mbStrings.Add("rewardText", LocaleManager.GetString("MBGoldDiggerRewardsRewardText"));
			_mbStrings.Add("rewardIcon", "http://www.gamestudio.example/files/icon_reward.png");
		}
		else
		{
			_mbStrings.Clear();
			_mbStrings.Add("achievementText", LocaleManager.GetString("MBRewardsAchievementText"));
	        _mbStrings.Add("rewardText", LocaleManager.GetString("MBRewardsRewardText"));
			_mbStrings.Add("rewardIcon", "http://www.gamestudio.example/files/icon_reward.png");
		}
		
	}
	
	public void SetUpViewsVars()
	{
		if(GameGoldDiggerManager.Instance!=null)
		{
			_mbStrings.Clear();
			_mbStrings.Add("rescueTitle",LocaleManager.GetString("MBViewsGoldDiggerRescueTitle"));
	        _mbStrings.Add("rescueText", LocaleManager.GetString("MBViewsGoldDiggerRescueText"));
	        _mbStrings.Add("enticeText", LocaleManager.GetString("MBViewsGoldDiggerEnticeText"));
	        _mbStrings.Add("rewardText", LocaleManager.GetString("MBViewsGoldDiggerRewardText"));
			_mbStrings.Add("rewardIcon", "http://www.gamestudio.example/files/icon_view.png");
			_mbStrings.Add("optinbuttonText", LocaleManager.GetString("MBViewsGoldDiggerOptinButtonText"));
		}
		else
		{
			_mbStrings.Clear();
			_mbStrings.Add("rescueTitle",LocaleManager.GetString("MBViewsRescueTitle"));
	        _mbStrings.Add("rescueText", LocaleManager.GetString("MBViewsRescueText"));
	        _mbStrings.Add("enticeText", LocaleManager.GetString("MBViewsEnticeText"));
	        _mbStrings.Add("rewardText", LocaleManager.GetString("MBViewsRewardText"));
			_mbStrings.Add("rewardIcon", "http://www.gamestudio.example/files/icon_view.png");
			_mbStrings.Add("optinbuttonText", LocaleManager.GetString("MBViewsOptinButtonText"));
		}
	}
	//REGION: OnAdRecieved
	/// <summary>
	/// Executed when an add is ready to be shown
	/// </summary>
	/// <param name="message">
	/// empty
	/// </param>
	public void OnAdReady(string message)
    {
		Debug.Log("onAdDidLoad: "+_adTypeToCall);
		
		// A None value falls through the switch with no flag set, but listeners are still notified
		// below.
		switch(_adTypeToCall)
		{
			case MediaBrixAdType.Zone:
				_zoneAvaliable=true;
							break;
				
			case MediaBrixAdType.Flex:
				_flexAvaliable=true;
							break;
				
			case MediaBrixAdType.View:
				Debug.Log("view ready to show!");
				_viewAvaliable=true;
				// Views and rewards loads arm the one-time reward confirmation; zone and flex
				// loads do not.
				_rewardGranted=true;
							break;
				
			case MediaBrixAdType.Reward:
			
				_rewardAvaliable=true;
				_rewardGranted=true;
							break;
		}
		
		// Raised after the availability flag is set, so a listener can show the ad at once.
		if(AdResponseRecieved!=null)
			AdResponseRecieved();
    }
	
	public void ShowViewAd()
	{
		// Shows only if a views ad reported ready since the last views show; otherwise listeners
		// get AdCanceled.
		if(_viewAvaliable)
		{
			Debug.Log("MEDIABRIX view available");
			
			_duringAd=true;
			Debug.Log("during ad true");
			
			MediabrixPlugin.Show(ViewsID);
		}
		else
		{
			Debug.Log("MEDIABRIX view not available");
			
			if(AdCanceled!=null)
				AdCanceled();	
		}
		
		// Cleared whether or not the ad was shown, so a new StartMediaBrixViews load is needed
		// before the next show.
		_viewAvaliable=false;
	}
	
	public void ShowRewardAd()
	{
		Debug.Log("no ads available, canceling");	
	
		if(_rewardAvaliable)
		{
			_duringAd=true;
			Debug.Log("during ad true");
			
			MediabrixPlugin.Show(RewardID);
		}
		else
		{
			if(AdCanceled!=null)
				AdCanceled();
		}
		
		// As with views, a new rewards load is needed before the next show.
		_rewardAvaliable=false;
	}

	public void ShowZoneAd()
	{
		// Mirrors the redirect in StartMediaBrixZone: while the flag is on, the ready flex ad is
		// shown, and the zone flag is left as it is.
		if(_fuckUsOverBlocker)
		{
			ShowFlexAd();
		}
		else
		{
			if(_zoneAvaliable)
			{
				_duringAd=true;
				Debug.Log("during ad true");
				
				MediabrixPlugin.Show(ZoneID);
			}
			else
			{
				if(AdCanceled!=null)
					AdCanceled();
			}
			
			// Cleared after any attempt, shown or not.
			_zoneAvaliable=false;
		}
	}
	
	public void ShowFlexAd()
	{
		if(_flexAvaliable)
		{
			_duringAd=true;
			Debug.Log("during ad true");
			
			MediabrixPlugin.Show(FlexID);
		}
		else
		{
			if(AdCanceled!=null)
				AdCanceled();
		}
		
		_flexAvaliable=false;
	}
	
	/// <summary>
	/// Executed when the add is unavaliable to be shown
	/// </summary>
	/// <param name="message">
	/// empty
	/// </param>
    public void OnAdUnavailable(string message)
    {   		
        Debug.Log("onAdLoadFailed: " + message);
        
		// Same fallback as onError. AdResponseRecieved is raised as well, so a listener waiting
		// for the load answer is released even when the fallback starts a new request.
		if(_adTypeToCall==MediaBrixAdType.Reward)
		{
			StartMediaBrixZone();
		}
		else
			if(AdCanceled!=null)
				AdCanceled();
		
		if(AdResponseRecieved!=null)
			AdResponseRecieved();
    }
	#endregion
	/// <summary>
	/// Executed after the user chooses to close the advertisement, or when the advertisement expires
	/// </summary>
	/// <param name="message">
	/// empty
	/// </param>
    public void OnAdClosed(string message)
    {
		_duringAd=false;
		Debug.Log("onAdDidClose: " + message);
		
		// Only a views ad consumes the revive granted for it; every ad type still raises
		// AdFinished and the closedAd trigger.
		if(_adTypeToCall==MediaBrixAdType.View)
		{
			SuggestedItemManager.Instance.NotifyTrigger("MediabrixRevived");
			PlayerSaveUtil.Instance.GrantedAdRevive=false;
		}
		
		if(AdFinished!=null)
			AdFinished();
		
		SuggestedItemManager.Instance.NotifyTrigger("closedAd");
    }
	/// <summary>
	/// Executed only upon an event which requires player reward confirmation. Summarizes granted rewards.
	/// </summary>
	/// <param name="message">
	/// Reward grant json
	/// </param>
    public void OnAdRewardConfirmation(string message)
    {
		// Ignored unless a views or rewards load armed it; clearing it first makes a repeated
		// confirmation do nothing.
		if(_rewardGranted)
		{
			_rewardGranted=false;
			
			Debug.Log("reward did change: "+message);
			
	        if(RewardChanged!=null)
				RewardChanged();
	
			// Only rewards ads pay coins here: for example a wallet of 350 becomes 550. Views ads
			// only raise RewardChanged.
			if(_adTypeToCall==MediaBrixAdType.Reward)
			{
				PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("SponsorCurrencyTitle"),LocaleManager.GetString("SponsorCurrency") + " 200 "+LocaleManager.GetString("SponsorCurrencyCoins"),LocaleManager.GetString("ok"),null,string.Empty);

				PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency+200);
			}
			
	        Debug.Log("onRewardsDidChange: " +message);
		}
    }
	
	/// <summary>
	/// waits to restart the ad
	/// </summary>
	/// <returns>
	/// The ad.
	/// </returns>
	private IEnumerator RestartAd()
	{
		Debug.Log("back from the ad, on ienumerator");
		// WaitForSeconds uses scaled time, so this waits one second of game time and lets a late
		// close callback clear the during-ad flag first.
		yield return new WaitForSeconds(1.0f);
        Debug.Log("ad was halted by menu");
		
		// Still set after the wait means no close or error arrived, so the ad is treated as
		// cancelled.
		if(_duringAd)
		{
			if(AdCanceled!=null)
				AdCanceled();
			else
				Debug.Log("AdCanceled is null");
		}
	}
	
	void Update()
	{
	}
	
	public void OnDestroy()
	{	
	}
	
    void OnApplicationPause(bool pauseStatus) 
	{
		// Any pause after RateUs counts as leaving for the review. For example, pause at 100.0 s
		// and resume at 107.2 s gives 7.2 > 5, so RatedUs is set; a resume at 103.0 s gives 3.0
		// and does not set it.
		if(pauseStatus && _startingRateUs)
		{
			//out of the scene
			Debug.Log("went to review");
			_timeWhenLeftForRate=Time.realtimeSinceStartup;
		}
		else
			if(_startingRateUs)
			{
				//in the scene?
				Debug.Log("review finished..."+((int)(Time.realtimeSinceStartup-_timeWhenLeftForRate)).ToString());
				
				if(Time.realtimeSinceStartup-_timeWhenLeftForRate>5)
				{
					Debug.Log("positive!");
					PlayerSaveUtil.Instance.RatedUs=true;
				}
				
				// Cleared after every return, so a short visit needs another RateUs call to be
				// measured again.
				_startingRateUs=false;
			}
		
		if(pauseStatus)
		{
			// The plugin is paused and resumed only after OnStarted has marked it usable.
			if(_mediabrixAvaliable)
				MediabrixPlugin.Pause();
		}
		else
		{
			if(_mediabrixAvaliable)
				MediabrixPlugin.Resume();
			
			// Coming back while an ad is still open starts the one-second check in RestartAd.
			if(_duringAd)
			{
				Debug.Log("back from ad, and during ad is true");
				StartCoroutine(RestartAd());
			}
		}
    }
}
