/*
 * Thin wrapper over the AdunionIns SDK for full-screen and banner ads. Every method first checks
 * AdsManager.Instance.LetangAvailable and does nothing when it is false. The full-screen methods
 * differ only in the placement name they pass.
 */
using UnityEngine;

public class LetangAdManager : MonoBehaviour
{
    #region Fields
    
    private bool _adAvailable;

    #endregion

    #region Properties    

    public bool AdAvailable
    {
        get { return _adAvailable; }
    }

    #endregion
    
    #region Methods

    public void Init()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            Debug.Log("letang inited");  
            // Init must run before the show calls so the SDK is set up.
            AdunionIns.Instance.InitAdunionInsCs();
        }
    }

    public void ShowGameStartAd()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            // The placement string tells the SDK which full-screen slot to use.
            AdunionIns.Instance.ShowFullScreenAdCs("gamestart");    
        }        
    }
    
    public void ShowGamePauseAd()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            AdunionIns.Instance.ShowFullScreenAdCs("gamepause");        
        }
    }
    
    public void ShowGameExitAd()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            AdunionIns.Instance.ShowFullScreenAdCs("gameexit");        
        }
    }
    
    public void ShowGameGiftAd()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            AdunionIns.Instance.ShowFullScreenAdCs("gamegift");        
        }
    }

    public void ShowGameDefaultAd()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            AdunionIns.Instance.ShowFullScreenAdCs("gamedefault");
        }
    }

    public void ShowBannerAd()
    {
        if (AdsManager.Instance.LetangAvailable)
        {
            // The banner is placed at the bottom centre.
            AdunionIns.Instance.ShowBannerAdCs(AdUnionBannerPos.POS_MID_BOTTOM);
        }
    }
    
    void OnDestroy()
    {
        // Teardown checks the same availability flag, so ads are destroyed only if the SDK path
        // was enabled.
        if (AdsManager.Instance.LetangAvailable)
        {
            AdunionIns.Instance.DestroyAdsCs();
        }
    }
    #endregion
}
