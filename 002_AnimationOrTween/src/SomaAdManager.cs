/*
 * Wraps the SOMA banner plugin and passes its results on through three public actions. Init sets
 * up the image-only banner with auto reload off and subscribes handlers; ShowBanner requests a
 * banner only after Init has run. The event handlers track whether a banner is ready and whether
 * its landing page was opened. Closing an opened page raises AdViewd, or AdCanceled when AdViewd
 * has no subscriber; OnDestroy removes the handlers.
 */
using UnityEngine;

public class SomaAdManager : MonoBehaviour {
	
	public System.Action AdViewd;
	public System.Action AdCanceled;
	public System.Action EnteringAd;
	
	int spaceId;
	
	private  bool _somaInited;
		
	private bool _bannerRdyToShow;
    public bool BannerReadyToShow {get{return _bannerRdyToShow;}}

    private bool _bannerOppened;
	
	public void Init()
	{
		// Set before the plugin calls, so ShowBanner works from this point on.
		_somaInited = true;
	
		//register our events
		SomaEventManager.onReceiveBannerEvent += onReceiveBannerEvent;
		SomaEventManager.noAdAvailableEvent += noAdAvailableEvent;
		SomaEventManager.onWillOpenLandingPageEvent += onWillOpenLandingPageEvent;
		SomaEventManager.onWillCloseLandingPageEvent += onWillCloseLandingPageEvent;
		
		if(SocialManager.Instance.IsAmazonPlatform)
			spaceId=0;
		else
			spaceId=0;
		
		//init the SOMA Plugin
		SomaUnityPlugin.initBannerView( 0,spaceId );
		SomaUnityPlugin.setAdType(AdType.ImageOnly);
		SomaUnityPlugin.setAutoReloadEnabled(false);
	}
	
	public void LoadPageEvent()
	{
	}
	
	public void ShowBanner()
	{
		if(_somaInited)
			SomaUnityPlugin.asyncLoadNewBanner();
	}

    #region REGION: Checking and other events
    private void onReceiveBannerEvent()
    {
        // A new banner resets the opened flag, so a close that follows counts only a page opened
        // for this banner.
        _bannerRdyToShow=true;
        _bannerOppened = false;
        Debug.Log("Banner Received");
    }

    private void noAdAvailableEvent()
    {
        _bannerRdyToShow = false;
        Debug.Log("no Ad Available");
    }

    private void onWillOpenLandingPageEvent()
    {
        _bannerOppened = true;
		
		if(EnteringAd!=null)
			EnteringAd();
		
        Debug.Log("Banner clicked, opening landing page");
    }

    private void onWillCloseLandingPageEvent()
    {
        // A close with no recorded open raises nothing; AdCanceled fires only when AdViewd has no
        // subscriber.
        if (_bannerOppened)
        {
		   if(AdViewd!=null)
			    AdViewd();
		   else
				if(AdCanceled!=null)
					AdCanceled();
        }
        Debug.Log("Closing banner");
    }

    private void OnDestroy()
    {
        SomaEventManager.onReceiveBannerEvent -= onReceiveBannerEvent;
        SomaEventManager.noAdAvailableEvent -= noAdAvailableEvent;
        SomaEventManager.onWillOpenLandingPageEvent -= onWillOpenLandingPageEvent;
        SomaEventManager.onWillCloseLandingPageEvent -= onWillCloseLandingPageEvent;
    }
    #endregion
}
