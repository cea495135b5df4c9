/*
 * Holds a boost item's store data: an in-game currency price, which StoreManager and
 * StoreItemManager read, a quantity that starts at 1, a real-money price and the boost it grants.
 */
using UnityEngine;

public class StoreItemBoost : StoreItem {

	public int _itemPriceCurrency;
	public int _quantity = 1;
	public float _iapPrice;
	public BoostWalletInfo.BoostType _boostType;
	
	public float IapPrice {get {return _iapPrice;} set{_iapPrice = value;}}
	public int Quantity {get {return _quantity;} set{_quantity = value;}}
	public BoostWalletInfo.BoostType BoostType {get {return _boostType;} set{_boostType = value;}}
	public int ItemPriceCurrency {get {return _itemPriceCurrency;} set{_itemPriceCurrency = value;}}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
