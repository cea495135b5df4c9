/*
 * Wraps Heyzap interstitials under one ad tag. Init starts the SDK, registers the display
 * listener, and fetches an ad. The listener turns SDK state strings into the EnteringAd, AdViewd,
 * and AdCanceled actions and keeps AdAvailable current. ShowAd shows a ready ad; otherwise it
 * starts a new fetch and, outside the revive flow, asks the ChartBoost manager to load instead.
 */
using System;
using UnityEngine;

public class HeyzapAdManager : MonoBehaviour
{    
    #region Fields

    private const int HeyzapAppId = 0;

    private bool _adAvailable;    

    #endregion

    #region Properties    

    public bool AdAvailable
    {
        get { return _adAvailable; }
    }

    #endregion
    
    #region Actions

    public System.Action AdViewd;
    public System.Action AdCanceled;
    public System.Action EnteringAd;
    
    #endregion

    #region Fields
    
    private bool _isRevive;
    
    #endregion
    
    #region Properties    

    public bool IsRevive
    {
        set { _isRevive = value; }

        get { return _isRevive; }
    }

    #endregion

    #region Methods

    public void Init()
    {
        Debug.Log("heyzap inited");
        HeyzapAds.start(HeyzapAds.FLAG_NO_OPTIONS, HeyzapAppId);
        
        
        // The listener is registered before the first fetch so that fetch results reach it.
        HeyzapAds.setDisplayListener(AdCallbackHandle);
        FetchAd();
    }

    public void FetchAd()
    {
        Debug.Log("heyzap fetch started");
        HZInterstitialAdAndroid.fetch("KAZ");
    }

    /// <summary>
    /// Each state string is tested separately, and states not listed here are ignored.
    /// </summary>
    public void AdCallbackHandle(string adState, string adTag)
    {
        if (adState == "show")
        {
            if (EnteringAd != null)
            {
                EnteringAd();
            }
        }
        
        if (adState == "hide")
        {
            if (AdViewd != null)
            {
                AdViewd();
            }
            Debug.Log("heyzap closed");
        }

        if (adState == "failed")
        {
            if (AdCanceled != null)
            {
                AdCanceled();
            }
        }
        
        if (adState == "available")
        {
            Debug.Log("heyzap ad fetched sucessfully");
            // AdAvailable only reflects listener events; ShowAd asks the SDK directly instead.
            _adAvailable = true;            
        }
        
        if (adState == "fetch_failed")
        {
            Debug.Log("heyzap ad fetch failed!");
            _adAvailable = false;
        }
    }

    public void ShowAd()
    {
        if (HZInterstitialAd.isAvailable("KAZ"))
        {
            HZInterstitialAd.show("KAZ");
        }
        else
        {
            // Nothing is shown on this call; the fetch result later arrives through the listener.
            FetchAd();
            
            // Only the non-revive flow falls back to ChartBoost.
            if (!_isRevive)
            {
                AdsManager.Instance.ChartBoostManager.Load();
            }
        }
        
        // Cleared after every attempt, so revive must be requested again for each ad.
        _isRevive = false;
    }

    void OnDestroy()
    {
        
    }
        
    #endregion
}
