using UnityEngine;

/// <summary>
/// Coin pack bought with real money through its IAP product.
/// </summary>
public class StoreItemBank : StoreItem {

	/// <summary>
	/// Real-money price of the pack.
	/// </summary>
	public float _iapPrice;
	public int _quantity = 1;
	public IAPProduct _itemIAPProduct;	
	
	public float IapPrice {get {return _iapPrice;} set{_iapPrice = value;}}
	public int Quantity {get {return _quantity;} set{_quantity = value;}}
	public IAPProduct ItemIAPProduct {get {return _itemIAPProduct;} set{_itemIAPProduct = value;}}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
