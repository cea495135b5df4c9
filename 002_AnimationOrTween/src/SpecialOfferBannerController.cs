/*
 * Shows a countdown banner for the active special offer. Until configured, Update waits for an
 * active offer and a finished server-time sync, then reveals the children. After that, it
 * recomputes the remaining time each frame, releases the offer and hides the banner when time runs
 * out, and formats the label. A released offer also hides the banner through the
 * ReleasedSpecialOffer event, subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

public class SpecialOfferBannerController : MonoBehaviour {
	
	public UILabel _timeLabel;
	private System.TimeSpan _timeRemaining;
	
	private bool _isShowing;
	private bool _bannerConfigured;
	
	public void SpecialOfferPopupClicked(){
		SpecialOfferPopupController.Instance.ShowPopup();
	}
	
	public void SetupBanner(){		
		_bannerConfigured = true;
		_timeRemaining = SpecialOfferManager.Instance.ActiveSpecialOffer.ValidTime - DailyRewardsManager.Instance.ServerTime;	
	}
	
	void Start () {
		SpecialOfferManager.Instance.ReleasedSpecialOffer += HideSpecialOfferBanner;
	}		
	
	private void ShowSpecialOfferBanner(){				
		// Shown only outside a game scene (no GameManager) or on the tap-to-start screen;
		// otherwise Update retries every frame.
		if(GameManager.Instance == null || GameManager.Instance.IsOnTapToStart() ){
			_isShowing = true;
			SetupBanner();
			foreach(Transform child in this.gameObject.transform){
				child.gameObject.SetActive(true);
			}
		}
	}
	
	public void HideSpecialOfferBanner(){
		_isShowing = false;		
		foreach(Transform child in this.gameObject.transform){
			child.gameObject.SetActive(false);
		}
	}
	
	public void CheckForSpecialOffer(){
		if(SpecialOfferManager.Instance.HasActiveOffer){
			ShowSpecialOfferBanner();
		}
	}
	
	
	void Update () {
		if(_bannerConfigured){			
			if(SpecialOfferManager.Instance.HasActiveOffer ){					
				_timeRemaining = SpecialOfferManager.Instance.ActiveSpecialOffer.ValidTime - DailyRewardsManager.Instance.ServerTime;
				
				// Tests the seconds component of the span. The release passes false, so an
				// unlimited pack stays active.
				if(_timeRemaining.Seconds < 0){
					SpecialOfferManager.Instance.ReleaseActiveSpecialOffer(false);
					HideSpecialOfferBanner();
				}
				
				// Hours are total hours, so a span of 1 day 2h 5m 9s reads 26h:5m:9s.
				_timeLabel.text = LocaleManager.GetString("endsIn") + " " + ((int)_timeRemaining.TotalHours).ToString() + "h:" + _timeRemaining.Minutes.ToString() + "m:" + _timeRemaining.Seconds.ToString() + "s";
			}																
		}
		else{
			if(SpecialOfferManager.Instance.HasActiveOffer && !DailyRewardsManager.Instance.IsSyncingTime){
				ShowSpecialOfferBanner();
			}
		}
	}
	
	void OnDestroy(){
		SpecialOfferManager.Instance.ReleasedSpecialOffer -= HideSpecialOfferBanner;
	}
}
