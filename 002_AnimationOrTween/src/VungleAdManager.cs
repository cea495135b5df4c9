/*
 * Shows Vungle incentivised videos that either pay a currency reward or serve as a revive.
 * VungleShowVideo stores the amount and the revive flag for the view callback, which Init
 * subscribes. A finished non-revive view credits and saves the wallet, then calls VideoCompleted.
 * AdViewd is raised for every finished view. With no advert available, VideoFailed raises
 * AdCanceled, and for non-revive requests also logs and shows a popup.
 */
using UnityEngine;

public class VungleAdManager : MonoBehaviour 
{
	int _reward;
	
	//events
	public System.Action AdViewd;
	public System.Action AdCanceled;
	public System.Action EnteringAd;
	
	private  bool _isRevive;
	
	private System.Action _videoCompleted;
	
    public bool IsRevive
    {
        get { return _isRevive; }
        set { _isRevive = value; }
    }
	
	public System.Action VideoCompleted 
	{
		get { return _videoCompleted; }
		set { _videoCompleted = value; }
	}
	
	public void Init()
	{
		string appID=string.Empty;
		
		if(SocialManager.Instance.IsAmazonPlatform)
			appID="YOUR_VUNGLE_AMAZON_APP_ID";
		else
			appID="YOUR_VUNGLE_ANDROID_APP_ID";
		
		Vungle.init(appID,"YOUR_VUNGLE_IOS_APP_ID");
		Vungle.setSoundEnabled(true);
		Vungle.onAdViewedEvent += VideoWatchSucessfull;
	}
	
	public  void VungleShowVideo(int amount,bool isRevive=false)
	{
		// Stored for the callback, which receives no context of its own.
		_isRevive=isRevive;
		_reward=amount;
		 
	    if (Vungle.isAdvertAvailable())
		{
			if(SocialManager.Instance.IsAmazonPlatform)
				Vungle.displayIncentivizedAdvert(false,string.Empty);
			else
				Vungle.displayIncentivizedAdvert(false,string.Empty);
		}
		else
		{
			VideoFailed();
		}
	}
	
	public void VideoWatchSucessfull(double timeWatched, double totalDuration)
	{
		if(!_isRevive)
		{
			// For example, with _reward 50 a wallet of 120 becomes 170 and is saved at once.
			PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency+_reward);
			PlayerSaveUtil.Instance.Save();
			
			if(_videoCompleted!=null)
				_videoCompleted();
		}

		 if(AdViewd!=null)
			AdViewd();
		
		// Reset after each result, so the next call starts as a plain reward unless it passes
		// isRevive again.
		_isRevive=false;
	}
	
	private void VideoFailed()
	{
		if(AdCanceled!=null)
			AdCanceled();
		
		// Revive failures are reported only through AdCanceled, with no analytics entry and no
		// popup.
		if(!_isRevive)
		{	
			AnaliticsManager.Instance.RegisterAdDepleted("Vungle");
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("AdsFailedTitle"),LocaleManager.GetString("AdsFailed"),LocaleManager.GetString("ok"),null,string.Empty);
		}
		
		_isRevive=false;
	}
	
}
