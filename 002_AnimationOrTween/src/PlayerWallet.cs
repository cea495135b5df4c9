/*
 * Holds the player's boosts, vehicle upgrade levels, heroes and currency in memory, and moves them
 * to and from PlayerPrefs. Boosts are kept one entry per type and vehicles one per (vehicle,
 * upgrade) pair, because the Add methods look up an existing entry and add to it. LoadWallet fills
 * the lists through those Add calls, so it expects them to be empty, as after InitWallet. The
 * boost and vehicle loaders and SaveCurrency go through PlayerSaveUtil.Instance.Wallet rather than
 * this object. Each save key is a fixed string per type, and types without a case are not
 * persisted.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerWallet
{

    #region private Variables

    private List<BoostWalletInfo> _ownedBoosts;
    private List<HeroWalletInfo> _ownedHeroes;
    private List<VehicleWalletInfo> _ownedVehicles;

    /// <summary>
    /// Stays -1 until LoadCurrency or the setter supplies a value.
    /// </summary>
    private int _playerCurrency = -1;

    #endregion private Variables
		
	public PlayerWallet ()
	{
        InitWallet();
	}

    #region Properties
    public int PlayerCurrency
    {
        get{ return _playerCurrency; }
        set{ _playerCurrency = value; }
    }

    #endregion Properties

    public void InitWallet()
    {
    
        _ownedBoosts = new List<BoostWalletInfo>();
        _ownedVehicles = new List<VehicleWalletInfo>();
        _ownedHeroes = new List<HeroWalletInfo>();
    
    }

    /// <summary>
    /// Plays a sound through SoundController, then stores the value as given, with no lower bound.
    /// </summary>
    public void SetCurrency( int value )
    {
        if(value < this.PlayerCurrency)
        {
            SoundController.Instance.PlaySFX("MoneySpent");
        }
        else
        {
            SoundController.Instance.PlaySFX("MoneySpent");
        }
        
        this.PlayerCurrency = value;
    }	

    /// <summary>
    /// Linear scan that returns the first entry of that type, or null. AddBoost keeps at most one
    /// entry per type, so the first match is the only one.
    /// </summary>
    public BoostWalletInfo HasBoostOfType( BoostWalletInfo.BoostType type )
    {
        foreach( BoostWalletInfo temp in _ownedBoosts )
        {
            if(temp.Type == type)
            {
                return temp;
            }
        }

        return null;
    }

    /// <summary>
    /// A match needs both the vehicle type and the upgrade type; returns null when there is none.
    /// </summary>
    private VehicleWalletInfo HasVehicleOfType( VehicleWalletInfo.VehicleType type, VehicleWalletInfo.VehicleUpgradeType upgradeType )
    {
        foreach( VehicleWalletInfo temp in _ownedVehicles )
        {
            if( temp.Type == type && temp.UpgradeType == upgradeType)
            {
                return temp;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads upgrade groups from PlayerSaveUtil.Instance, not from this wallet, and returns the
    /// first group for the hero type, or null.
    /// </summary>
    public HeroUpgradeGroup GetHeroUpgradeInfo(HeroWalletInfo.HeroType type)
    {
        foreach(HeroUpgradeGroup upgradeGroup in PlayerSaveUtil.Instance.HeroUpgrades)
        {
            if(type == upgradeGroup.HeroType)
            {
                return upgradeGroup;
            }
        }
        return null;
    }

    /// <summary>
    /// Never returns null. With no match it returns a new None-typed HeroWalletInfo that is not in
    /// _ownedHeroes, so changes made to it are not kept. If several entries match, the last one
    /// wins.
    /// </summary>
    public HeroWalletInfo GetHeroOfType(HeroWalletInfo.HeroType heroType)
    {
        HeroWalletInfo retVal = new HeroWalletInfo(HeroWalletInfo.HeroType.None);
        foreach(HeroWalletInfo wallet in _ownedHeroes)
        {
            if(wallet.Type == heroType)
            {
                retVal = wallet;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Also works for unowned heroes, reading the level from the placeholder that GetHeroOfType
    /// returns.
    /// </summary>
    public int GetHeroUpgradeLvl(HeroWalletInfo.HeroType heroType, HeroUpgrade.AttributeType attributeType)
    {
        return GetHeroOfType(heroType).GetUpgradeLevel(attributeType);
    }

    /// <summary>
    /// Example: holding 2 HeadStart, AddBoost(HeadStart, 3) leaves 5. With none held, a new entry
    /// of 3 is appended.
    /// </summary>
    public void AddBoost( BoostWalletInfo.BoostType type, int quantity )
    {
        BoostWalletInfo temp = HasBoostOfType(type);

        if(temp != null)
        {
            temp.Quantity += quantity;
        }
        else
        {
            temp = new BoostWalletInfo( type, quantity );
            _ownedBoosts.Add( temp );
        }
    }

    /// <summary>
    /// Example: with 3 held, consuming 2 leaves 1 and marks the entry consumed this round. Asking
    /// for 5 only logs a warning and leaves 3.
    /// </summary>
    public void ConsumeBoost( BoostWalletInfo.BoostType type, int quantity )
    {
        BoostWalletInfo temp = HasBoostOfType(type);

        if(temp != null)
        {
            if(quantity > temp.Quantity)
            {
                Debug.LogWarning("consuming more of boost "+type.ToString()+" than available on wallet");
            }
            else
            {
                temp.Quantity -= quantity;
                temp.ConsumedThisRound = true;
            }
        }
        else
        {
            Debug.LogWarning("Player dont have any boost of type "+type.ToString());
        }
    }

    /// <summary>
    /// Adds levels to the (type, upgrade) entry, or creates it with quantity as its level if it is
    /// absent.
    /// </summary>
    public void AddVehicleLvl( VehicleWalletInfo.VehicleType type, VehicleWalletInfo.VehicleUpgradeType upgradeType, int quantity )
    {
        VehicleWalletInfo temp = HasVehicleOfType(type, upgradeType);

        if(temp != null)
        {
            temp.Level += quantity;
        }
        else
        {
            temp = new VehicleWalletInfo( type, upgradeType, quantity );
            _ownedVehicles.Add( temp );
        }        
    }

    /// <summary>
    /// Raises the hero level and adds each attribute upgrade in upgrades.AttributeUpgrades. For an
    /// unowned type these changes land on GetHeroOfType's detached placeholder.
    /// </summary>
    public void AddHeroLvl(HeroWalletInfo.HeroType type, int quantity, HeroUpgradeLevels upgrades)
    {
        HeroWalletInfo temp = GetHeroOfType(type);
        temp.HeroLevel += quantity;
        foreach(HeroUpgradePair upPair in upgrades.AttributeUpgrades)
        {
            temp.AddUpgradeOfType(upPair.Type, upPair.Quantity);
        }
    }

    public int GetVehicleUpgradeLvl( VehicleWalletInfo.VehicleType type, VehicleWalletInfo.VehicleUpgradeType upgrade )
    {
        VehicleWalletInfo temp = HasVehicleOfType(type, upgrade);

        if(temp != null)
        {
            return temp.Level;
        }

        return 0;
    }

    public int GetBoostQuantity( BoostWalletInfo.BoostType type )
    {
        BoostWalletInfo temp = HasBoostOfType(type);

        int quantity = 0;

        if(temp != null)
        {
            quantity = temp.Quantity;
        }

        return quantity;
    }

    public void SaveWallet()
    {
        SaveBoosts();

        SaveVehicles();

        SaveCurrency();

        SaveHeroes();
    }

    /// <summary>
    /// Calling this twice without InitWallet adds stored boost quantities and vehicle levels on top
    /// of the current ones, and appends a second set of heroes.
    /// </summary>
    public void LoadWallet()
    {
        LoadBoosts();

        LoadVehicles();

        LoadCurrency();

        LoadHeroes();
    }

    /// <summary>
    /// Only five boost types have keys; DoubleCoins has no case and is not written. Each entry
    /// writes its current quantity, zero included.
    /// </summary>
    public void SaveBoosts()
    {
        foreach( BoostWalletInfo temp in _ownedBoosts )
        {
            switch( temp.Type )
            {
                case BoostWalletInfo.BoostType.DoubleDamage:
                    PlayerPrefs.SetInt("PlayerWalletDoubleDamage", temp.Quantity);
                break;
                case BoostWalletInfo.BoostType.DoublePoints:
                    PlayerPrefs.SetInt("PlayerWalletDoublePoints", temp.Quantity);
                break;
                case BoostWalletInfo.BoostType.HeadStart:
                    PlayerPrefs.SetInt("PlayerWalletHeadStart", temp.Quantity);
                break;
                case BoostWalletInfo.BoostType.SuperHeadStart:
                    PlayerPrefs.SetInt("PlayerWalletSuperHeadStart", temp.Quantity);
                break;
                case BoostWalletInfo.BoostType.Revive:
                    PlayerPrefs.SetInt("PlayerWalletRevive", temp.Quantity);
                break;
            }
            
        }
    }

    private void LoadBoosts()
    {
        // Loops over values below Count, so None is skipped. Each stored quantity is added through
        // AddBoost, or the PlayerSaveUtil default is used when the key is missing.
        for(int i=0; i<(int)BoostWalletInfo.BoostType.Count; ++i)
        {
            switch((BoostWalletInfo.BoostType)i)
            {
                case BoostWalletInfo.BoostType.DoubleDamage:
                    PlayerSaveUtil.Instance.Wallet.AddBoost((BoostWalletInfo.BoostType) i, PlayerPrefs.GetInt("PlayerWalletDoubleDamage", PlayerSaveUtil.DEFAULT_WALLET_DOUBLE_DAMAGE ) );
                break;
                case BoostWalletInfo.BoostType.DoublePoints:
                    PlayerSaveUtil.Instance.Wallet.AddBoost((BoostWalletInfo.BoostType) i, PlayerPrefs.GetInt("PlayerWalletDoublePoints", PlayerSaveUtil.DEFAULT_WALLET_DOUBLE_POINTS ) );
                break;
                case BoostWalletInfo.BoostType.HeadStart:
                    PlayerSaveUtil.Instance.Wallet.AddBoost((BoostWalletInfo.BoostType) i, PlayerPrefs.GetInt("PlayerWalletHeadStart", PlayerSaveUtil.DEFAULT_WALLET_HEAD_START ) );
                break;
                case BoostWalletInfo.BoostType.SuperHeadStart:
                    PlayerSaveUtil.Instance.Wallet.AddBoost((BoostWalletInfo.BoostType) i, PlayerPrefs.GetInt("PlayerWalletSuperHeadStart", PlayerSaveUtil.DEFAULT_WALLET_SUPER_HEAD_START ) );
                break;
                case BoostWalletInfo.BoostType.Revive:
                    PlayerSaveUtil.Instance.Wallet.AddBoost((BoostWalletInfo.BoostType) i, PlayerPrefs.GetInt("PlayerWalletRevive", PlayerSaveUtil.DEFAULT_WALLET_REVIVE ) );
                break;
            }
        }
    }

    /// <summary>
    /// Writes only Mecha and LawnMower entries, with one key per upgrade type; Basic has no case.
    /// </summary>
    public void SaveVehicles()
    {
        foreach( VehicleWalletInfo temp in _ownedVehicles )
        {
            switch( temp.Type )
            {
                case VehicleWalletInfo.VehicleType.Mecha:
                    if( temp.UpgradeType == VehicleWalletInfo.VehicleUpgradeType.TransformationTime )
                    {
                        PlayerPrefs.SetInt("PlayerWalletVehicleMecha", temp.Level);
                    }
                    else if( temp.UpgradeType == VehicleWalletInfo.VehicleUpgradeType.Empower )
                    {
                        PlayerPrefs.SetInt("PlayerWalletVehicleEmpoweredMecha", temp.Level);
                    }
                    else if( temp.UpgradeType == VehicleWalletInfo.VehicleUpgradeType.DoublePoints )
                    {
                        PlayerPrefs.SetInt("PlayerWalletVehicleDoublePointsMecha", temp.Level);
                    }
                break;

                case VehicleWalletInfo.VehicleType.LawnMower:
                    if( temp.UpgradeType == VehicleWalletInfo.VehicleUpgradeType.TransformationTime )
                    {
                        PlayerPrefs.SetInt("PlayerWalletVehicleLawnMower", temp.Level);
                    }
                    else if( temp.UpgradeType == VehicleWalletInfo.VehicleUpgradeType.Empower )
                    {
                        PlayerPrefs.SetInt("PlayerWalletVehicleEmpoweredLawnMower", temp.Level);
                    }
                    else if( temp.UpgradeType == VehicleWalletInfo.VehicleUpgradeType.DoublePoints )
                    {
                        PlayerPrefs.SetInt("PlayerWalletVehicleDoublePointsLawnMower", temp.Level);
                    }
                break;
            }
        }
    }

    private void LoadVehicles()
    {
        // For Mecha and LawnMower, creates or raises all three upgrade entries, with a missing key
        // read as 0. These entries therefore exist after loading even at level 0.
        for(int i=0; i<(int)VehicleWalletInfo.VehicleType.Count; i++)
        {
            switch((VehicleWalletInfo.VehicleType)i)
            {
                case VehicleWalletInfo.VehicleType.Mecha:
                    PlayerSaveUtil.Instance.Wallet.AddVehicleLvl( (VehicleWalletInfo.VehicleType) i, VehicleWalletInfo.VehicleUpgradeType.TransformationTime, PlayerPrefs.GetInt("PlayerWalletVehicleMecha", 0));
                    PlayerSaveUtil.Instance.Wallet.AddVehicleLvl( (VehicleWalletInfo.VehicleType) i, VehicleWalletInfo.VehicleUpgradeType.Empower, PlayerPrefs.GetInt("PlayerWalletVehicleEmpoweredMecha", 0));
                    PlayerSaveUtil.Instance.Wallet.AddVehicleLvl( (VehicleWalletInfo.VehicleType) i, VehicleWalletInfo.VehicleUpgradeType.DoublePoints, PlayerPrefs.GetInt("PlayerWalletVehicleDoublePointsMecha", 0)); 
                break;

                case VehicleWalletInfo.VehicleType.LawnMower:
                    PlayerSaveUtil.Instance.Wallet.AddVehicleLvl( (VehicleWalletInfo.VehicleType) i, VehicleWalletInfo.VehicleUpgradeType.TransformationTime, PlayerPrefs.GetInt("PlayerWalletVehicleLawnMower", 0) );
                    PlayerSaveUtil.Instance.Wallet.AddVehicleLvl( (VehicleWalletInfo.VehicleType) i, VehicleWalletInfo.VehicleUpgradeType.Empower, PlayerPrefs.GetInt("PlayerWalletVehicleEmpoweredLawnMower", 0) );
                    PlayerSaveUtil.Instance.Wallet.AddVehicleLvl( (VehicleWalletInfo.VehicleType) i, VehicleWalletInfo.VehicleUpgradeType.DoublePoints, PlayerPrefs.GetInt("PlayerWalletVehicleDoublePointsLawnMower", 0) );
                break;
            }
        }
    }

    /// <summary>
    /// Reads the currency from PlayerSaveUtil.Instance.Wallet, which may not be this instance.
    /// </summary>
    private void SaveCurrency()
    {
        PlayerPrefs.SetInt("PlayerWalletCurrency", PlayerSaveUtil.Instance.Wallet.PlayerCurrency);
    }

    private void LoadCurrency()
    {
        // Falls back to the PlayerSaveUtil default when nothing has been saved.
        _playerCurrency = PlayerPrefs.GetInt("PlayerWalletCurrency", PlayerSaveUtil.DEFAULT_WALLET_CURRENCY);
    }

    /// <summary>
    /// Each hero writes its own level and upgrades.
    /// </summary>
    public void SaveHeroes()
    {
        foreach( HeroWalletInfo temp in _ownedHeroes )
        {
            temp.SaveHeroLevelAndUpgrades();
        }
    }

    /// <summary>
    /// Appends one HeroWalletInfo per HeroType below Count; whatever state each hero gets comes
    /// from its constructor.
    /// </summary>
    public void LoadHeroes()
    {
        for(int i=0; i<(int)HeroWalletInfo.HeroType.Count; i++)
        {
            HeroWalletInfo hero = new HeroWalletInfo((HeroWalletInfo.HeroType)i);
            _ownedHeroes.Add(hero);
        }
    }
}
