/*
 * Central ad hub kept as one persistent object. The Instance getter builds it from a prefab and
 * attaches one manager component per network, and the rest of the class calls those managers
 * through its private fields. Update polls reachability until a connection is first seen, then
 * runs InitAllNetworks. The store sets TargetStoreController and calls RegisterStoreMethods, which
 * builds the OfferComplete chain and hooks it to the AdColony and Vungle video callbacks.
 * StoreAdClicked then sends a tapped sponsor item either to its network or to a social page whose
 * reward RewardOffer pays; UnregisterStoreMethods undoes the hookup.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdsManager : MonoBehaviour
{

    /// <summary>
    /// Public, so it can be set on the prefab in the Inspector; nothing in this class changes it,
    /// and LetangAvailable only reads it.
    /// </summary>
    public bool _letangAvailable = false;
    /// <summary>
    /// Latches true the first time Update sees a reachable network and is never reset, so a later
    /// loss of connection is caught only where code rechecks Application.internetReachability
    /// directly.
    /// </summary>
    private bool _hasInternetConnection = false;
    /// <summary>
    /// Makes the SDK setup in InitAllNetworks run at most once per AdsManager.
    /// </summary>
    private bool _adsInitialized = false;
    /// <summary>
    /// Network selector for InitAdsNetworks and callInterestitial; it is separate from
    /// SponsorItem.SponsorsType, which StoreAdClicked switches on.
    /// </summary>
    public enum AdType
    {
        Mediabrix,
        Tapjoy,
        AdColony,
        Vungle,
        ChartBoost,
        Heyzapp,
        AdBuddiz,
        Letang,
        Soma
    }

    public bool LetangAvailable
    {
        get
        {
            return _letangAvailable;
        }
    }

    /// <summary>
    /// Multicast callback chain filled by RegisterStoreMethods; RewardOffer treats a non-null value
    /// as the sign that a store is listening and a reward may be paid.
    /// </summary>
    private Action _offerComplete;
    public Action OfferComplete
    {
        get
        {
            return _offerComplete;
        }
        set
        {
            _offerComplete = value;
        }
    }

    /// <summary>
    /// Write-only; it must be assigned before RegisterStoreMethods, UnregisterStoreMethods or
    /// RewardOffer can act on the store.
    /// </summary>
    private StoreManager _targetStoreManager;
    public StoreManager TargetStoreController
    {
        set
        {
            _targetStoreManager = value;
        }
    }



    /// <summary>
    /// Each manager field below is filled once by the Instance getter with a component on the same
    /// GameObject; an AdsManager created any other way leaves them null unless the public setters
    /// are used.
    /// </summary>
    private MediaBrixAdManager _mediaBrixAdManager;
    public MediaBrixAdManager MediaBrixAdManager
    {
        get
        {
            return _mediaBrixAdManager;
        }
        set
        {
            _mediaBrixAdManager = value;
        }
    }
    private AdColonyAdManager _adColonyManager;
    public AdColonyAdManager AdColonyManager
    {
        get
        {
            return _adColonyManager;
        }
        set
        {
            _adColonyManager = value;
        }
    }
    private VungleAdManager _vungleManager;
    public VungleAdManager VungleManager
    {
        get
        {
            return _vungleManager;
        }
        set
        {
            _vungleManager = value;
        }
    }
    private ChartBoostAdManager _chartBoostManager;
    public ChartBoostAdManager ChartBoostManager
    {
        get
        {
            return _chartBoostManager;
        }
        set
        {
            _chartBoostManager = value;
        }
    }
    private HeyzapAdManager _heyzapManager;
    public HeyzapAdManager HeyzapManager
    {
        get
        {
            return _heyzapManager;
        }
        set
        {
            _heyzapManager = value;
        }
    }
    private AdBuddizAdManager _adBuddizManager;
    public AdBuddizAdManager AdBuddizManager
    {
        get
        {
            return _adBuddizManager;
        }
        set
        {
            _adBuddizManager = value;
        }
    }


    private LetangAdManager _letangManager;
    public LetangAdManager LetangManager
    {
        get
        {
            return _letangManager;
        }
        set
        {
            _letangManager = value;
        }
    }

    private SomaAdManager _somaManager;
    public SomaAdManager SomaManager
    {
        get
        {
            return _somaManager;
        }
        set
        {
            _somaManager = value;
        }
    }


    private static AdsManager _instance = null;
    /// <summary>
    /// Set by OnDestroy and never cleared, so after teardown the Instance getter stops building
    /// replacements.
    /// </summary>
    public static bool _isDestroying = false;
    /// <summary>
    /// returns the instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static AdsManager Instance
    {
        get
        {
            // Lazy creation: the prefab is loaded and instantiated only on first access, and not
            // at all once _isDestroying is set.
            if (_instance == null && !_isDestroying)
            {
                GameObject go = Resources.Load("Ads/AdsManager", typeof(GameObject)) as GameObject;
                go = (GameObject)Instantiate(go);
                // The AdsManager component comes from the prefab, while every network manager is
                // added at runtime, so all of them share one GameObject and its lifetime.
                _instance = go.transform.GetComponent<AdsManager>();
                _instance.MediaBrixAdManager = _instance.gameObject.AddComponent<MediaBrixAdManager>();
                _instance.AdColonyManager = _instance.gameObject.AddComponent<AdColonyAdManager>();
                _instance.VungleManager = _instance.gameObject.AddComponent<VungleAdManager>();
                _instance.ChartBoostManager = _instance.gameObject.AddComponent<ChartBoostAdManager>();
                _instance.HeyzapManager = _instance.gameObject.AddComponent<HeyzapAdManager>();
                _instance.AdBuddizManager = _instance.gameObject.AddComponent<AdBuddizAdManager>();
                _instance.LetangManager = _instance.gameObject.AddComponent<LetangAdManager>();
                _instance.SomaManager = _instance.gameObject.AddComponent<SomaAdManager>();

                // Keeps the hub and all its network components alive across scene loads, so the
                // static reference stays valid.
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Start()
    {
    }


    void Update()
    {
        // Checks reachability each frame only until the first connection is seen; after that the
        // check is skipped for good.
        if (!_hasInternetConnection)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                _hasInternetConnection = true;
                // Started as a coroutine, though InitAllNetworks does all its work in its first
                // step and has its own once-only guard.
                StartCoroutine(InitAllNetworks());
             }
        }
    }

    public void RegisterStoreMethods()
    {
        // The null check on _offerComplete means a second call, with a chain already built, adds
        // nothing, so the store callbacks are not doubled.
        if (_targetStoreManager != null && _offerComplete == null)
        {

            _offerComplete += new Action(_targetStoreManager.UpdateLabelAndroid);
            _offerComplete += new Action(_targetStoreManager.SponsorMoneyRecieved);
            // The same combined delegate is added to both video events, so UnregisterStoreMethods
            // can remove it with the same reference; both managers must already exist, which the
            // Instance getter ensures.
            _adColonyManager.VideoCompleted += _offerComplete;
            _vungleManager.VideoCompleted += _offerComplete;
        }
    }



    public void UnregisterStoreMethods()
    {
        if (_targetStoreManager != null && _offerComplete != null)
        {
            // Detaches from the video events first, while _offerComplete still holds the combined
            // delegate added there; removing the store methods first would leave a different
            // delegate that no longer matches those subscriptions.
            _adColonyManager.VideoCompleted -= _offerComplete;
            _vungleManager.VideoCompleted -= _offerComplete;
            // Delegate removal matches by target and method, so new Action wrappers remove the
            // earlier ones; after both removals _offerComplete is null again, and a later
            // RegisterStoreMethods can rebuild it.
            _offerComplete -= new Action(_targetStoreManager.UpdateLabelAndroid);
            _offerComplete -= new Action(_targetStoreManager.SponsorMoneyRecieved);
        }
    }



    public void StoreAdClicked(SponsorItem item)
    {
        // Checks both the latched flag and current reachability, so a lost connection is still
        // caught here even though _hasInternetConnection never resets.
        if (!_hasInternetConnection || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"));
            return;
        }

        // A popup without buttons is shown before dispatch; this method does not close it.
        PopupController.Instance().CreateNoButtonPopUp(LocaleManager.GetString("AdsLoadingTitle"), LocaleManager.GetString("AdsLoading"));

        switch (item.SponsorType)
        {
            // Tapjoy items get only the loading popup.
            case SponsorItem.SponsorsType.Tapjoy:
                break;
            case SponsorItem.SponsorsType.AdColony:
                _adColonyManager.ShowVideo();
                _adColonyManager.LocalReward = item.AmountOfReward;
                break;
            case SponsorItem.SponsorsType.Vungle:
                _vungleManager.VungleShowVideo(item.AmountOfReward, false);
                break;
            case SponsorItem.SponsorsType.ChartBoost:
                Debug.Log("will show chartboost");
                // Only starts a cache request; ChartBoostAdManager shows the interstitial when its
                // cached event fires, or falls back to AdBuddiz on failure.
                _chartBoostManager.Load();
                break;
            case SponsorItem.SponsorsType.Heyzap:
                _heyzapManager.ShowAd();
                break;
            case SponsorItem.SponsorsType.AdBuddiz:
                _adBuddizManager.ShowAd();
                break;
            case SponsorItem.SponsorsType.MediaBrix:
                Debug.Log("starting flex");

                // The item name picks the MediaBrix format, and each keyword is tested on its own,
                // so a name containing both Flex and View runs both branches. For each format, an
                // ad that is already available is shown; otherwise loading of that format starts.
                if (item.ItemName.Contains("Flex"))
                {
                    if (_mediaBrixAdManager.FlexAvaliable)
                    {
                        _mediaBrixAdManager.ShowFlexAd();
                    }
                    else
                    {
                        _mediaBrixAdManager.StartMediaBrixFlex();
                    }
                }
                if (item.ItemName.Contains("View"))
                {
                    if (_mediaBrixAdManager.ViewAvaliable)
                    {
                        _mediaBrixAdManager.ShowViewAd();
                    }
                    else
                    {
                        _mediaBrixAdManager.StartMediaBrixViews();
                    }
                }
                if (item.ItemName.Contains("Reward"))
                {
                    if (_mediaBrixAdManager.RewardAvaliable)
                    {
                        _mediaBrixAdManager.ShowRewardAd();
                    }
                    else
                    {
                        _mediaBrixAdManager.StartMediaBrixRewards();
                    }
                }
                if (item.ItemName.Contains("Zone"))
                {
                    // Zone prefers a ready Zone ad, then falls back to a ready Flex ad, and starts
                    // a Zone load only when neither is ready.
                    if (_mediaBrixAdManager.ZoneAvaliable)
                    {
                        _mediaBrixAdManager.ShowZoneAd();
                    }
                    else if (_mediaBrixAdManager.FlexAvaliable)
                    {
                        _mediaBrixAdManager.ShowFlexAd();
                    }
                    else
                    {
                        _mediaBrixAdManager.StartMediaBrixZone();
                    }
                }
                break;
            case SponsorItem.SponsorsType.FacebookLike:
                // Social offers recheck reachability even though the outer check passed. They then
                // open the page and pay one second later through RewardOffer, whatever the user
                // does on the page.
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Application.OpenURL("https://www.facebook.com/PriroLixGames");
                    StartCoroutine(RewardOffer(item));
                }
                else
                {
                    PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"));
                }
                break;
            case SponsorItem.SponsorsType.FacebookZombieLike:
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Application.OpenURL("https://www.facebook.com/pages/Example-Game-Page/000000000000000");
                    StartCoroutine(RewardOffer(item));
                }
                else
                {
                    PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"));
                }
                break;
            case SponsorItem.SponsorsType.TwitterFollow:
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Application.OpenURL("https://twitter.com/PriroLixGames");
                    StartCoroutine(RewardOffer(item));
                }
                else
                {
                    PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"));
                }
                break;
            case SponsorItem.SponsorsType.Soma:
                // Goes through the static Instance rather than the field; both point to the same
                // component when this object is the singleton.
                AdsManager.Instance.SomaManager.ShowBanner();
                break;


        }

    }

    /// <summary>
    /// Waits one second, then pays only if RegisterStoreMethods has built the chain. The wallet
    /// gains AmountOfReward (500 on a balance of 1200 gives 1700), the item is marked consumed, the
    /// store switches to its coin list, and the chain is invoked.
    /// </summary>
    IEnumerator RewardOffer(SponsorItem item)
    {
        yield return new WaitForSeconds(1);
        if (_offerComplete != null)
        {
            PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency + item.AmountOfReward);
            item.Consumed = true;
            _targetStoreManager.SwitchToGetCoinList();
            _offerComplete();
        }

    }
    public void OpenInterestitial()
    {
        // Shows a Heyzap ad without checking the network state, unlike callInterestitial.
        AdsManager.Instance.HeyzapManager.ShowAd();
    }

    /// <summary>
    /// Only ChartBoost is wired here, and every other AdType just logs; nothing happens until
    /// Update has seen a connection.
    /// </summary>
    public void callInterestitial(AdType adCompany)
    {
        if (_hasInternetConnection)
        {
            switch (adCompany)
            {
                case AdType.ChartBoost:
                    _chartBoostManager.Load();
                    break;
                default:
                    Debug.Log("The selected social network does not exist!");
                    break;
            }

        }
    }

    /// <summary>
    /// Setup runs in the first coroutine step, and the single yield only ends the coroutine. If the
    /// device is offline on that call, nothing is marked done, so a later call can retry.
    /// </summary>
    public IEnumerator InitAllNetworks()
    {
        if (!_adsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                _adsInitialized = true;
                if (!PlayerSaveUtil.Instance.NoAdsBoost)
                {// only init ads that require content to be downloaded if ads are avliable
                    _instance.InitAdsNetworks(AdType.Mediabrix);
                    _instance.InitAdsNetworks(AdType.Tapjoy);
                    _instance.InitAdsNetworks(AdType.ChartBoost);
                    _instance.InitAdsNetworks(AdType.Heyzapp);
                    _instance.InitAdsNetworks(AdType.AdBuddiz);
                    _instance.InitAdsNetworks(AdType.Letang);
                }
                // AdColony and Vungle are set up even with NoAdsBoost, so the video offers
                // StoreAdClicked sends to them stay usable. Soma is not set up here; it needs a
                // direct InitAdsNetworks call.
                _instance.InitAdsNetworks(AdType.AdColony);
                _instance.InitAdsNetworks(AdType.Vungle);

            }
        }
        yield return null;
    }

    /// <summary>
    /// Maps one AdType to its manager's setup call. Tapjoy does nothing, and AdBuddiz caches
    /// through its static binding rather than through the AdBuddizAdManager component.
    /// </summary>
    public void InitAdsNetworks(AdType adCompany)
    {
        switch (adCompany)
        {
            case AdType.Mediabrix:
                _mediaBrixAdManager.InitMediabrix();
                break;
            case AdType.Tapjoy:
                break;
            case AdType.AdColony:
                _adColonyManager.Init();
                break;
            case AdType.Vungle:
                _vungleManager.Init();
                break;
            case AdType.ChartBoost:
                _chartBoostManager.Init();
                break;
            case AdType.Heyzapp:
                _heyzapManager.Init();
                break;
            case AdType.AdBuddiz:
                AdBuddizBinding.cacheAds();
                break;
            case AdType.Letang:
                _letangManager.Init();
                break;
            case AdType.Soma:
                _somaManager.Init();
                break;
            default:
                Debug.Log("The selected social network does not exist!");
                break;
        }
    }

    public void ScheaduleNotifications()
    {
    }


    private void CancelNotification(int notification)
    {
        // -1 means there is no notification to cancel; any other id is passed to EtceteraAndroid.
        if (notification != -1)
        {
            EtceteraAndroid.cancelNotification(notification);
        }
    }

    public void OnDestroy()
    {
        // The flag is static, so destroying any AdsManager, including a duplicate, stops the
        // Instance getter from creating new ones.
        _isDestroying = true;
    }
}
