/*
 * Gives shared access to an item database loaded from Resources, and counts how many boost and
 * vehicle items the wallet can pay for right now. The Instance getter first looks for a manager
 * already in the scene, and only creates one and calls Load when none is found. A manager found in
 * the scene is returned without Load, so its database is whatever was assigned through
 * ItemDatabase. GetAffordableItems needs that database to be set.
 */
using UnityEngine;

public class StoreItemManager : MonoBehaviour {

	private ItemDatabase _itemDatabase;
	
	public ItemDatabase ItemDatabase {get {return _itemDatabase;} set{ _itemDatabase = value;}}
	
	private static StoreItemManager _instance = null;
	
	public static StoreItemManager Instance {
        get {
            if (!_instance) {
                _instance = FindObjectOfType( typeof( StoreItemManager ) ) as StoreItemManager;
                if (!_instance) {
					GameObject itemObject = new GameObject();
                    itemObject.name = "StoreItemManager";
                    _instance = itemObject.AddComponent( typeof( StoreItemManager ) ) as StoreItemManager;
                    _instance.Load();
                }
                
            }
            return _instance;
        }
    }
	
	public void Load()
    {
        if ( !_itemDatabase )
        {
			string databasePath = "Databases/Item/ItemDatabase";
			// Instantiate clones the loaded asset, so runtime changes to this database leave the
			// asset in Resources untouched.
			_itemDatabase = Instantiate( Resources.Load( databasePath ) ) as ItemDatabase;			
        }
    }
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Gets the affordable items number.
	/// </summary>
	/// <description>
	/// this function will calculate how many items can the player buy with his current amount of money
	/// </description>
	public int GetAffordableItems() 
	{
		int affordableItemsCount = 0;
		
		// An entry that is not a StoreItemBoost, or is priced at zero or less, keeps price 0 and
		// is never counted.
		foreach (var item in _itemDatabase.BoostItens)
        {
			int affordableItemPrice = 0;
			StoreItemBoost boostItem = item as StoreItemBoost;
			
			if (boostItem != null)
			{
				affordableItemPrice = boostItem.ItemPriceCurrency;
			}
			
            // A price equal to the wallet counts, as a purchase at exactly that price succeeds.
            if ( affordableItemPrice > 0 && PlayerSaveUtil.Instance.Wallet.PlayerCurrency >= affordableItemPrice)
            {
                affordableItemsCount++;
            }
        }
		
		foreach (var item in _itemDatabase.VehicleItens)
        {
			int affordableItemPrice = 0;
			StoreItemVehicle vehicleItem = item as StoreItemVehicle;
			
			if (vehicleItem != null)
			{
				int currentUpgradeLevel = PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType);
			
				// Upgrades below the database's maximum level, and improvements not yet bought
				// (level 0), get a price. It is the price table entry at the current level, so
				// level 2 reads the third entry. Maxed upgrades and owned improvements stay at 0
				// and are skipped.
				if ((!vehicleItem.Improvement && currentUpgradeLevel < _itemDatabase.VehicleUpgradeMaxLevel) || (vehicleItem.Improvement && currentUpgradeLevel == 0))
				{	
					affordableItemPrice = vehicleItem.ItemPriceCurrency(PlayerSaveUtil.Instance.Wallet.GetVehicleUpgradeLvl(vehicleItem.VehicleType, vehicleItem.VehicleUpgradeType));
				}
			}
			
            if ( affordableItemPrice > 0 && PlayerSaveUtil.Instance.Wallet.PlayerCurrency >= affordableItemPrice)
            {
                affordableItemsCount++;
            }
        }
		
		return affordableItemsCount;
	}
}
