/*
 * Wraps the ChartBoost Android plugin for interstitials with a cache-then-show flow. Init
 * subscribes to the plugin's cache, failure and finish events, initialises with Amazon or standard
 * credentials depending on SocialManager, and starts the session. Load only requests a cache. The
 * cached event calls ShowAd, and a failed cache falls back to the AdBuddiz manager through
 * AdsManager.Instance. OnDestroy ends the session and removes the handlers.
 */
using UnityEngine;

public class ChartBoostAdManager : MonoBehaviour
{
    public void Init()
    {
        ChartBoostAndroidManager.didCacheInterstitialEvent += CacheAdComplete;
        ChartBoostAndroidManager.didFailToLoadInterstitialEvent += CacheAdfailed;
        ChartBoostAndroidManager.didFinishInterstitialEvent += ShowAdComplete;

        if(SocialManager.Instance.IsAmazonPlatform)
        {
            ChartBoostAndroid.init("YOUR_AMAZON_CHARTBOOST_APP_ID", "YOUR_AMAZON_CHARTBOOST_APP_SIGNATURE");
        }else{
            ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
        }
        ChartBoostAndroid.onStart ();
    }

    public void Load()
    {
        Debug.Log("loading a chartboostAd");
        ChartBoostAndroid.cacheInterstitial(null);
    }
    //event functions
    public void CacheAdComplete(string location)
    {
        Debug.Log("load complete");
        ShowAd();
    }

    public void CacheAdfailed(string location)
    {
        // we failed cache chart boost try a backup
        Debug.Log("load failed");
        AdsManager.Instance.AdBuddizManager.ShowAd();
    }

    public void ShowAdComplete(string location)
    {
        Debug.Log("show complete ");
    }

    public void ShowAd()
    {
        // Does nothing when no interstitial is cached, so a call before a successful cache shows
        // nothing.
        if (ChartBoostAndroid.hasCachedInterstitial(null))
        {
            Debug.Log("has chartboost cache");
            ChartBoostAndroid.showInterstitial(null);
        }

    }
    // remove from memmory or get any pending intents
    private void OnDestroy()
    {
        ChartBoostAndroid.onDestroy();
        ChartBoostAndroidManager.didCacheInterstitialEvent -= CacheAdComplete;
        ChartBoostAndroidManager.didFailToLoadInterstitialEvent -= CacheAdfailed;
        ChartBoostAndroidManager.didFinishInterstitialEvent -= ShowAdComplete;
    }
}
