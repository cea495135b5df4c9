/*
 * ScriptableObject asset that lists the store's items by category, the no-ads item and the sponsor
 * entries, plus the vehicle upgrade cap (default 6). Its properties return the serialized arrays
 * themselves, so callers can still change their elements.
 */
using UnityEngine;

public class ItemDatabase : ScriptableObject
{
    public StoreItem _noAdsItem;
    public StoreItem[] _boostItens;
    public StoreItem[] _vehicleItens;
    public StoreItem[] _bankItens;
    public SponsorItem[] _sponsorItens;
    public int _vehicleUpgradeMaxLevel = 6;

    public int VehicleUpgradeMaxLevel
    {
        get { return _vehicleUpgradeMaxLevel; }
    }

    public StoreItem NoAdsItem
    {
        get{ return _noAdsItem;}
    }

    public StoreItem[] BankItens
    {
        get { return _bankItens; }
    }


    public StoreItem[] BoostItens
    {
        get { return _boostItens; }
    }

    public StoreItem[] VehicleItens
    {
        get { return _vehicleItens; }
    }
	
    public SponsorItem[] SponsorItens
    {
        get { return _sponsorItens; }
    }
}
