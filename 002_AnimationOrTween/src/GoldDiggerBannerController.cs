/*
 * Shows a timed gold digger banner while the offer is active, reacting to the manager's acquired
 * and released events and polling each frame. The banner appears only when no GameManager exists
 * or it is on tap to start. Its children are toggled rather than the banner object itself.
 */
using System;
using UnityEngine;

public class GoldDiggerBannerController : MonoBehaviour {
    private bool _isShowing = false;
    public UILabel _timeLabel;
    private TimeSpan _timeRemaining;
    
    public void GoldDiggerClicked() {
        GoldDiggerManager.Instance.ReleaseGoldDigger();
        ScreenFlowRecorder.Instance.GoToLevel("GoldDigger");
    }
    
    // Use this for initialization
    void Start() {
        GoldDiggerManager.Instance.GoldDiggerAquired += ShowGoldDiggerBanner;
        GoldDiggerManager.Instance.GoldDiggerReleased += HideGoldDiggerBanner;
        
        if (GoldDiggerManager.Instance.GoldDiggerActive) {
            ShowGoldDiggerBanner();
        }
    }
    
    private void ShowGoldDiggerBanner() {
        if (GameManager.Instance == null || GameManager.Instance.IsOnTapToStart()) {
            _isShowing = true;
            // Only children are toggled, so this object stays active and its Update keeps running
            // while the banner is hidden.
            foreach (Transform child in gameObject.transform) {
                child.gameObject.SetActive(true);
            }
            _timeRemaining = GoldDiggerManager.Instance.TimeOutGoldDigger;
        }
    }
    
    public void HideGoldDiggerBanner() {
        _isShowing = false;
        foreach (Transform child in gameObject.transform) {
            child.gameObject.SetActive(false);
        }
    }
    
    // Update is called once per frame
    void Update() {
        if (GameManager.Instance == null || GameManager.Instance.IsOnTapToStart()) {
            if (!_isShowing && GoldDiggerManager.Instance.GoldDiggerActive)  {
                ShowGoldDiggerBanner();
            } else if (!_isShowing && !DailyRewardsManager.Instance.IsSyncingTime) {
                GoldDiggerManager.Instance.CheckGoldDiggerAvaliability();
            }
            
            _timeRemaining = GoldDiggerManager.Instance.TimeOutGoldDigger;
            // Uses the Hours component rather than total hours, with no zero padding; for example,
            // 1:05:09 shows as 1h:5m:9s.
            _timeLabel.text = LocaleManager.GetString("endsIn") + " " + _timeRemaining.Hours + "h:" + _timeRemaining.Minutes + "m:" + _timeRemaining.Seconds + "s";
        }
    }
    
    void OnDestroy() {
        GoldDiggerManager.Instance.GoldDiggerAquired -= ShowGoldDiggerBanner;
        GoldDiggerManager.Instance.GoldDiggerReleased -= HideGoldDiggerBanner;
    }
}
