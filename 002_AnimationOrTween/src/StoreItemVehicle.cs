/*
 * Describes a vehicle upgrade or improvement sold in the store. It keeps one in-game price per
 * upgrade level in an array, which is indexed by the player's current level.
 */
using UnityEngine;

public class StoreItemVehicle : StoreItem
{
	public VehicleWalletInfo.VehicleType _vehicleType;
	public bool _improvement;
	public VehicleWalletInfo.VehicleUpgradeType _vehicleUpgradeType;
	
	public int[] _itemPriceCurrency;

	
	public VehicleWalletInfo.VehicleType VehicleType {get {return _vehicleType;} set{_vehicleType = value;}}
	public bool Improvement {get {return _improvement;} }
	public VehicleWalletInfo.VehicleUpgradeType VehicleUpgradeType {get {return _vehicleUpgradeType;} set{_vehicleUpgradeType = value;}}
	
	public int GetItemPriceCurrencyNumber()
	{
		return _itemPriceCurrency.Length;
	}
	
	public int ItemPriceCurrency(int index) 
	{ 		
		// An empty price table is replaced by six zero prices. Lookups from 0 to 5 then return 0,
		// and GetAffordableItems leaves such items uncounted.
		if (_itemPriceCurrency.Length <= 0)
		{	
			int[] temp = new int[6];
			_itemPriceCurrency = temp;
		}
		
		return _itemPriceCurrency[index]; 
		
	}
	
	public void ItemPriceCurrency(int index, int val) 
	{ 		
		_itemPriceCurrency[index] = val; 
		
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}	
}
