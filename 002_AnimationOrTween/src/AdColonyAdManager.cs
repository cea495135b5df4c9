/*
 * Wraps AdColony rewarded video for two flows, revive and coin reward, chosen by IsRevive. Init
 * subscribes the SDK callbacks and configures the platform's app and zone. ShowVideo plays a video
 * when one is available; otherwise it runs the failure path directly. OnV4VCResult handles the
 * outcome: revive results go to AdViewd or AdCanceled, while reward results credit LocalReward,
 * save, and call VideoCompleted, or show a failure popup. Set IsRevive and LocalReward before
 * ShowVideo.
 */
using System;
using UnityEngine;

public class AdColonyAdManager : MonoBehaviour
{

    #region Actions

    public System.Action AdViewd;
    public System.Action AdCanceled;
    public System.Action EnteringAd;

    #endregion

    #region Fields

    private int _localReward;
    private bool _isRevive;
    private System.Action _videoCompleted;

    #endregion

    #region Properties

    public int LocalReward
    {
        set { _localReward = value; }

        get { return _localReward; }
    }

    public bool IsRevive
    {
        set { _isRevive = value; }

        get { return _isRevive; }
    }

    public System.Action VideoCompleted
    {
        set { _videoCompleted = value; }

        get { return _videoCompleted; }
    }

    #endregion

    #region Methods

    // Use this for initialization
    public void Init()
    {
        // Each Init call adds another subscription to these SDK events.
        AdColony.OnV4VCResult += OnV4VCResult;
        AdColony.OnVideoFinished += OnVideoFinished;
        AdColony.OnVideoStarted += OnVideoStarted;
        if (SocialManager.Instance.IsAmazonPlatform)
        {
            // Amazon builds configure a separate app and zone from other builds.
            AdColony.Configure("1.0.0", "YOUR_AMAZON_ADCOLONY_APP_ID", "YOUR_AMAZON_ADCOLONY_ZONE_ID");
        }
        else
        {
            AdColony.Configure("1.0.0", "YOUR_ADCOLONY_APP_ID", "YOUR_ADCOLONY_ZONE_ID");
        }
    }

    public void OnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
            if (_isRevive)
            {
                if (AdViewd != null)
                {
                    AdViewd();
                }
            }
            else
            {
                // Credits LocalReward, not the amount the SDK reports, which is only logged. E.g.
                // 100 coins with LocalReward 25 becomes 125 and is saved before VideoCompleted
                // runs.
                PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency + _localReward);
                PlayerSaveUtil.Instance.Save();
                if (_videoCompleted != null)
                {
                    _videoCompleted();
                }
                Debug.Log("V4VC SUCCESS: " + amount + " " + name);
            }
        }
        else 
        {
            if (_isRevive)
            {
                if (AdCanceled != null)
                {
                    AdCanceled();
                }
            }
            else
            {
                // A failed reward video is recorded for analytics and reported to the player with
                // a single-button popup.
                AnaliticsManager.Instance.RegisterAdDepleted("AdColony");
                PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("AdsFailedTitle"), LocaleManager.GetString("AdsFailed"), LocaleManager.GetString("ok"), null, string.Empty);
                Debug.Log("V4VC FAILED!");
            }
        }

        // The flag resets after every result, so the next video defaults to the reward flow unless
        // IsRevive is set again.
        _isRevive = false;
    }

    public void OnVideoStarted()
    {
        Debug.Log("******************VIDEO STARTED******************");
    }

    public void OnVideoFinished()
    {
        Debug.Log("******************VIDEO FINISHED******************");
    }

    public void ShowVideo()
    {
        if (AdColony.IsV4VCAvailable())
        {
            if (EnteringAd != null)
            {
                EnteringAd();
            }

            AdColony.ShowV4VC(false);
        }
        else
        {
            // With no video available the failure path runs synchronously, so callers still
            // receive AdCanceled or the popup.
            OnV4VCResult(false, string.Empty, 0);
        }
    }

    #endregion
}
