/*
 * Runs the revive offer at the end of a run. It animates the panel in and counts down a visible
 * timer, then either revives through RevivePressed, revives through a sponsor ad via
 * SponsorReviveFinished, or dismisses through DismissReviveScreen. Callers set those actions, then
 * call ResetReviveScreen and BringInRevive. While an ad or a purchase is in progress, the button
 * colliders are off and the countdown stops. Ad and purchase outcomes arrive as events that are
 * subscribed in Start or UpsellStarted and removed in OnDestroy or in the purchase handlers.
 */
using System;
using System.Collections;
using UnityEngine;

public class ReviveScreenHandler : MonoBehaviour
{

    public UnityEngine.GameObject[] _sponsorReviveFeatures;
    public UnityEngine.GameObject[] _reviveFeatures;
    public UnityEngine.GameObject _reviveTutorial;
    public AudioSource _heartSound;
    public UnityEngine.GameObject _allElements;
    public UILabel _timmerLabel;
    public TweenScale _timmerTween;
    public UIButtonMessage _reviveButton;
    public UIButtonMessage _gameOverButton;
    public UILabel _playerCurrencyLabel;
    public UILabel _reviveCostLabel;

    private Action _revivePressed;

    private Action _sponsorReviveFinished;

    private Action _dismissReviveScreen;

    public float _reviveTime;

    private float _reviveTimmer;
    /// <summary>
    /// True while an ad or an in-app purchase is in progress; Update does not lower the countdown
    /// while it is set.
    /// </summary>
    private bool _upsellOrVideolInProgress;

    /// <summary>
    /// Checked in PositionTweenFinished to skip the automatic sponsor offer; this class sets it
    /// only through the property.
    /// </summary>
    private bool _sponsorUsedOnThisGameSession = false;

    public TweenColor _colorTween;
    public TweenPosition _positionTween;

    int _lastTimmerNumber = 0;

    /// <summary>
    /// Gates the countdown in Update; it is false from ResetReviveScreen until the position tween
    /// ends.
    /// </summary>
    public bool _introFinished = false;

    public Action RevivePressed
    {
        get { return _revivePressed; }
        set { _revivePressed = value; }
    }
    public Action SponsorReviveFinished
    {
        get { return _sponsorReviveFinished; }
        set { _sponsorReviveFinished = value; }
    }
    public Action DismissReviveScreen
    {
        get { return _dismissReviveScreen; }
        set { _dismissReviveScreen = value; }
    }

    public GameObject ReviveTutorial
    { get { return _reviveTutorial; } }

    public bool SponsorUsedOnThisGameSession
    {
        get
        {
            return _sponsorUsedOnThisGameSession;
        }
        set
        {
            _sponsorUsedOnThisGameSession = value;
        }
    }

    /// <summary>
    /// Shared finish handler for the completion event of every ad manager, so any ad that finishes
    /// while this screen exists re-enables the buttons and triggers the sponsor revive.
    /// </summary>
    public void SponsorReviveAdFinished()
    {
        _upsellOrVideolInProgress = false;
        _reviveButton.GetComponent<BoxCollider>().enabled = true;
        _gameOverButton.GetComponent<BoxCollider>().enabled = true;

        StartCoroutine(PerformSponsorRevive());
    }

    IEnumerator PerformSponsorRevive()
    {
        // A zero-second wait still yields, so SponsorReviveFinished runs from this coroutine
        // rather than inside the ad event callback.
        yield return new WaitForSeconds(0f);
        if (SponsorReviveFinished != null)
        {
            SponsorReviveFinished();
        }
        else
        {
            Debug.Log("sponsor revive was null...");
        }
    }

    /// <summary>
    /// Undoes BlockSessionForRevive without reviving, which lets the countdown resume.
    /// </summary>
    public void SponsorReviveAdCanceled()
    {
        _upsellOrVideolInProgress = false;
        _reviveButton.GetComponent<BoxCollider>().enabled = true;
        _gameOverButton.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Prepares a new offer: on the first call ever it shows the tutorial and sets the save flag,
    /// then it restores the panel to its tween start, refills the timer, and rebinds the buttons by
    /// method name. It also shows wallet currency plus coins gained this run, e.g. 1200 + 35 shown
    /// as 1,235.
    /// </summary>
    public void ResetReviveScreen()
    {
        if (!PlayerSaveUtil.Instance.EverUsedRevive)
        {
            PlayerSaveUtil.Instance.EverUsedRevive = true;
            _reviveTutorial.SetActive(true);
        }

        _allElements.transform.localPosition = _positionTween.from;

        _reviveTimmer = _reviveTime;

        _reviveButton.target = this.gameObject;
        _reviveButton.functionName = "ScreenRevivePressed";
        _gameOverButton.target = this.gameObject;
        _gameOverButton.functionName = "GameOverPressed";

        _playerCurrencyLabel.text = (PlayerSaveUtil.Instance.Wallet.PlayerCurrency + RewardTracker.Instance.AmountOfCoinGained).ToString("#,##0");

        _introFinished = false;
    }

    /// <summary>
    /// Shows either the sponsor options or the regular revive options, never both. The position
    /// tween starts straight away, not after the color tween ends.
    /// </summary>
    public void BringInRevive(bool secondSponsorAvailable)
    {
        if (secondSponsorAvailable)
        {
            foreach (GameObject item in _sponsorReviveFeatures)
            {
                item.SetActive(true);
            }
            foreach (GameObject item in _reviveFeatures)
            {
                item.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject item in _sponsorReviveFeatures)
            {
                item.SetActive(false);
            }
            foreach (GameObject item in _reviveFeatures)
            {
                item.SetActive(true);
            }
        }

        _colorTween.Reset();
        _colorTween.Play(true);

        ColorTweenFinished();
    }

    public void ColorTweenFinished()
    {
        _positionTween.eventReceiver = this.gameObject;
        _positionTween.callWhenFinished = "PositionTweenFinished";
        _positionTween.Reset();
        _positionTween.Play(true);
    }

    /// <summary>
    /// Starts the countdown, then offers the sponsor ad automatically when it is unlocked and not
    /// yet used this session.
    /// </summary>
    public void PositionTweenFinished()
    {
        _introFinished = true;
        if (PlayerSaveUtil.Instance.UnlockedSponsorRevive && !_sponsorUsedOnThisGameSession)
        {
            SponsorRevivePressed();
        }
    }

    /// <summary>
    /// Turning off the box colliders stops both buttons from taking taps while the ad or purchase
    /// runs.
    /// </summary>
    private void BlockSessionForRevive()
    {
        _upsellOrVideolInProgress = true;
        _reviveButton.GetComponent<BoxCollider>().enabled = false;
        _gameOverButton.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// If no view ad is ready, nothing is blocked and the countdown keeps running.
    /// </summary>
    public void SponsorRevivePressed()
    {
        if (AdsManager.Instance.MediaBrixAdManager.ViewAvaliable)
        {
            AdsManager.Instance.MediaBrixAdManager.ShowViewAd();
            BlockSessionForRevive();
        }
        else
        {
            Debug.Log("view was not available on pressed");
        }
    }

    public void GameOverPressed()
    {
        _dismissReviveScreen();
    }

    public void SetReviveCost(int cost)
    {
        _reviveCostLabel.text = cost.ToString();
    }

    AdsManager.AdType _secondSponsorType;

    public AdsManager.AdType SecondSponsorType
    {
        get { return _secondSponsorType; }
        set { _secondSponsorType = value; }
    }

    /// <summary>
    /// Any other SecondSponsorType value does nothing; completion arrives through the AdViewd
    /// handlers hooked in Start.
    /// </summary>
    public void SecondSponsorReviveClicked()
    {
        switch (_secondSponsorType)
        {
            case AdsManager.AdType.AdColony:
                AdsManager.Instance.AdColonyManager.IsRevive = true;
                AdsManager.Instance.AdColonyManager.ShowVideo();
                break;
            case AdsManager.AdType.Vungle:
                AdsManager.Instance.VungleManager.IsRevive = true;
                AdsManager.Instance.VungleManager.VungleShowVideo(0, true);
                break;
            case AdsManager.AdType.Heyzapp:
                AdsManager.Instance.HeyzapManager.ShowAd();
                break;
        }
    }

    /// <summary>
    /// Switches from the sponsor options to the regular revive options, leaving the countdown and
    /// the buttons as they are.
    /// </summary>
    public void SponsorGiveUpPressed()
    {
        foreach (GameObject item in _sponsorReviveFeatures)
        {
            item.SetActive(false);
        }
        foreach (GameObject item in _reviveFeatures)
        {
            item.SetActive(true);
        }
    }

    public void ScreenRevivePressed()
    {
        if (RevivePressed != null)
        {
            RevivePressed();
        }
    }

    /// <summary>
    /// IAPFailed serves both the upsell popup finishing and a failed purchase. Each outcome handler
    /// removes all three subscriptions, so one upsell is handled once.
    /// </summary>
    public void UpsellStarted()
    {
        _upsellOrVideolInProgress = true;

        UpsellPopupController.Instance.UpsellFinished += new Action<string>(IAPFailed);

        IAPManager.Instance.PurchaseFailed += new Action<string>(IAPFailed);

        IAPManager.Instance.PurchaseCompleteAndroid += new Action(IAPFinishedAndroid);
    }

    public void IAPFinishedAndroid()
    {
        _playerCurrencyLabel.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");

        Debug.Log("upsell finished");

        _upsellOrVideolInProgress = false;

        // Removing a newly built delegate works because delegate equality compares target and
        // method.
        UpsellPopupController.Instance.UpsellFinished -= new Action<string>(IAPFailed);

        IAPManager.Instance.PurchaseFailed -= new Action<string>(IAPFailed);

        IAPManager.Instance.PurchaseCompleteAndroid -= new Action(IAPFinishedAndroid);
    }

    public void IAPFailed(string error)
    {
        _playerCurrencyLabel.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");

        Debug.Log("upsell cancelled");

        _upsellOrVideolInProgress = false;

        UpsellPopupController.Instance.UpsellFinished -= new Action<string>(IAPFailed);

        IAPManager.Instance.PurchaseFailed -= new Action<string>(IAPFailed);

        IAPManager.Instance.PurchaseCompleteAndroid -= new Action(IAPFinishedAndroid);
    }

    private void Start()
    {
        // The finish, cancel and entering events of each ad manager map to the same three
        // handlers, and OnDestroy removes exactly this set.
        AdsManager.Instance.MediaBrixAdManager.RewardChanged += new Action(SponsorReviveAdFinished);
        AdsManager.Instance.MediaBrixAdManager.AdCanceled += new Action(SponsorReviveAdCanceled);

        AdsManager.Instance.HeyzapManager.AdViewd += new Action(SponsorReviveAdFinished);
        AdsManager.Instance.HeyzapManager.AdCanceled += new Action(SponsorReviveAdCanceled);
        AdsManager.Instance.HeyzapManager.EnteringAd += new Action(BlockSessionForRevive);

        AdsManager.Instance.AdColonyManager.AdViewd += new Action(SponsorReviveAdFinished);
        AdsManager.Instance.AdColonyManager.AdCanceled += new Action(SponsorReviveAdCanceled);
        AdsManager.Instance.AdColonyManager.EnteringAd += new Action(BlockSessionForRevive);

        AdsManager.Instance.VungleManager.AdViewd += new Action(SponsorReviveAdFinished);
        AdsManager.Instance.VungleManager.AdCanceled += new Action(SponsorReviveAdCanceled);
        AdsManager.Instance.VungleManager.EnteringAd += new Action(BlockSessionForRevive);
    }

    /// <summary>
    /// Deactivating the object also stops Update, and with it the countdown.
    /// </summary>
    void Dismiss()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
       
        if (_introFinished)
        {
            if (_reviveTimmer >= 0)
            {
                if (!_upsellOrVideolInProgress)
                {
                    _reviveTimmer -= Time.deltaTime;
                }
                // The cast truncates toward zero: 4.99 becomes 4 and -0.3 becomes 0, so 0 stays on
                // screen until the next frame finds the timer negative and dismisses.
                int timmerNumber = (int)(_reviveTimmer);
                
                // The label text must hold a whole number; the sound, the pop tween and the tilt
                // run only when the displayed second changes.
                if (timmerNumber != int.Parse(_timmerLabel.text))
                {
                    //heartBeat sounds
                    SoundController.Instance.PlaySFX("ReviveCountdown");

                    _timmerLabel.text = timmerNumber.ToString();
                    _timmerTween.Reset();
                    _timmerTween.Play(true);

                    _timmerLabel.gameObject.transform.rotation = Quaternion.identity;
                    // Random.Range with ints excludes the upper bound, so the tilt is -30 to 29
                    // degrees, converted to radians for this RotateAround overload.
                    _timmerLabel.gameObject.transform.RotateAround(_timmerLabel.gameObject.transform.forward, Mathf.Deg2Rad * UnityEngine.Random.Range(-30, 30));
                    
                }
            }
            else
            {
                if (_dismissReviveScreen != null)
                {
                    _dismissReviveScreen();
                }
            }
        }
    }

    void OnDestroy()
    {
        AdsManager.Instance.MediaBrixAdManager.RewardChanged -= new Action(SponsorReviveAdFinished);
        AdsManager.Instance.MediaBrixAdManager.AdCanceled -= new Action(SponsorReviveAdCanceled);

        AdsManager.Instance.HeyzapManager.AdViewd -= new Action(SponsorReviveAdFinished);
        AdsManager.Instance.HeyzapManager.AdCanceled -= new Action(SponsorReviveAdCanceled);
        AdsManager.Instance.HeyzapManager.EnteringAd -= new Action(BlockSessionForRevive);

        AdsManager.Instance.AdColonyManager.AdViewd -= new Action(SponsorReviveAdFinished);
        AdsManager.Instance.AdColonyManager.AdCanceled -= new Action(SponsorReviveAdCanceled);
        AdsManager.Instance.AdColonyManager.EnteringAd -= new Action(BlockSessionForRevive);

        AdsManager.Instance.VungleManager.AdViewd -= new Action(SponsorReviveAdFinished);
        AdsManager.Instance.VungleManager.AdCanceled -= new Action(SponsorReviveAdCanceled);
        AdsManager.Instance.VungleManager.EnteringAd -= new Action(BlockSessionForRevive);
    }
}
