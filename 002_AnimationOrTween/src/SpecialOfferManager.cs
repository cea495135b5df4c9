/*
 * Persistent, lazily created singleton that decides which special offer pack is active. An offer
 * counts as active while its ValidTime is later than the server time from DailyRewardsManager.
 * AquireSpecialOffer first looks for such a pack and otherwise starts the requested one with a
 * fresh expiry. ReleaseActiveSpecialOffer ends the offer and raises ReleasedSpecialOffer, which
 * the banner listens to.
 */
using UnityEngine;

public class SpecialOfferManager : MonoBehaviour {
	
	public System.Action AquiredSpecialOffer;	
	public System.Action ReleasedSpecialOffer;
	
	public SpecialOfferPack[] _specialOfferPacks;	
	public SpecialOfferPack[] SpecialOfferPacks{
		get { return _specialOfferPacks; }
	}
	
	private bool _hasActiveOffer;
	public bool HasActiveOffer{
		get { return _hasActiveOffer; }
	}
	
	private SpecialOfferPack _activeSpecialOffer;
	public SpecialOfferPack ActiveSpecialOffer{
		get { return _activeSpecialOffer; }
	}
	
	private static SpecialOfferManager _instance;
	private static bool _isDestroying = false;
	
	public static SpecialOfferManager Instance {
		get {
			if(_instance == null && !_isDestroying){
				GameObject newInstance = Instantiate(Resources.Load("SpecialOffer/SpecialOfferManager")) as GameObject;
				_instance = newInstance.GetComponent<SpecialOfferManager>();
				
				DontDestroyOnLoad(_instance);
			}
			return _instance;	
		}
	}
	
	
	
	public void PerformSpecialOfferPurchase(SpecialOfferPack product){
		IAPManager.Instance.PerformPurchase(product.IapOfferProduct);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ReleaseActiveSpecialOffer(bool timeOut = false){
		// Requires an active offer; unlimited packs are kept unless timeOut is true.
		if(!_activeSpecialOffer.UnlimitedOfferPack || timeOut){
			_hasActiveOffer = false;			
			// A date far in the past makes LookForActiveSpecialOffer treat this pack as expired.
			_activeSpecialOffer.ValidTime = new System.DateTime(1000,1,1,1,1,1);
			_activeSpecialOffer = null;
			Debug.Log("releasing SO");
			if(ReleasedSpecialOffer != null) ReleasedSpecialOffer();
		}		
	}
	
	public void AquireSpecialOffer(SpecialOfferPack pack = null){
		LookForActiveSpecialOffer();		
		
		if(_activeSpecialOffer == null && pack != null){
			foreach(SpecialOfferPack specialOffer in _specialOfferPacks){
				if(specialOffer.Equals(pack)){
					_activeSpecialOffer = specialOffer;
					_hasActiveOffer = true;
					
					// Example: HoursForPack 24 gives an expiry one day after the current server
					// time, after which the player data is saved.
					_activeSpecialOffer.ValidTime = DailyRewardsManager.Instance.ServerTime.AddHours(_activeSpecialOffer.HoursForPack);
					PlayerSaveUtil.Instance.Save();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Skipped while server time is syncing. The loop does not break, so when several packs are
	/// unexpired, the last one in the array becomes active.
	/// </summary>
	public void LookForActiveSpecialOffer(){		
		if(!DailyRewardsManager.Instance.IsSyncingTime && _activeSpecialOffer == null){
			foreach(SpecialOfferPack specialOffer in _specialOfferPacks){
				if( System.DateTime.Compare(specialOffer.ValidTime, DailyRewardsManager.Instance.ServerTime ) > 0 ){
					_hasActiveOffer = true;
					_activeSpecialOffer = specialOffer;				
				}
			}
		}
	}
	
	public void OnDestroy(){
		_isDestroying = true;
	}
}
