/*
 * Asset describing one special offer: its ID, the store item and in-app product it sells, the
 * included products, its duration in hours, whether it is unlimited, and a runtime expiry time.
 * PurchasePack hands the pack to SpecialOfferManager to buy its IAP product.
 */
using UnityEngine;

public class SpecialOfferPack : ScriptableObject {
	

	public string _specialOfferID;	
	
	public string SpecialOfferID{
		get { return _specialOfferID; }
	}
	
	public StoreItem _storeItemProduct = null;
	public StoreItem StoreItemProduct{
		get { return _storeItemProduct; }
	}
	
	public IAPProduct _iapOfferProduct = null;
	public IAPProduct IapOfferProduct{
		get { return _iapOfferProduct; }
	}
	
	public SpecialOfferProduct[] _productsIncluded;
	public SpecialOfferProduct[] ProductsIncluded{
		get { return _productsIncluded; }
	}
	
	
	public float _hoursForPack = 24;
	public float HoursForPack{
		get { return _hoursForPack; }
	}
	
	public bool _unlimitedOfferPack = false;
	public bool UnlimitedOfferPack{
		get { return _unlimitedOfferPack; }
	}
	
	/// <summary>
	/// This field is private, so Unity does not serialize it into the asset. Its default,
	/// DateTime.MinValue, is earlier than any server time, so the pack starts inactive.
	/// </summary>
	private System.DateTime _validTime;
	public System.DateTime ValidTime{
		get { return _validTime; }
		set { _validTime = value; }
	}
	
	public void PurchasePack(){
		SpecialOfferManager.Instance.PerformSpecialOfferPurchase(this);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
