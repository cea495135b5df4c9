/*
 * Holds per-hero upgrade data in a ScriptableObject asset. Each HeroUpgradeLevels entry pairs
 * attribute types with quantities and carries a cost. The group adds the unlock cost, icons, hero
 * type, purchase and limited-offer settings, and magnet costs. Fields stay public for
 * serialization, while the properties expose them read-only. GetUpgradeAtribute reads one
 * attribute's quantity at a given level.
 */
using UnityEngine;

[System.Serializable]
public class HeroUpgradePair {
	////////////////////////////////////////////////////////////////////////////////////////
	// VARS
	//
	public HeroUpgrade.AttributeType _type;
	public int _quantity;
	
	////////////////////////////////////////////////////////////////////////////////////////
	// PROPERTIES
	//
	
	public HeroUpgrade.AttributeType Type{
		get{ return _type; }
	}
	
	public int Quantity{
		get{ return _quantity; }
	}
}

[System.Serializable]
public class HeroUpgradeLevels {
	//////////////////////////////////////////////////////////////////////////////
	// VARS
	public HeroUpgradePair[] _attributeUpgrades;
	/// <summary>
	/// Initial value for new entries. The serialized value replaces it.
	/// </summary>
	public int _cost = 100;
	//////////////////////////////////////////////////////////////////////////////
	// PROPERTIES
	
	public int Cost{
		get { return _cost; }
	}

	public HeroUpgradePair[] AttributeUpgrades{
		get { return _attributeUpgrades; }
	}
}

public class HeroUpgradeGroup : ScriptableObject {
	////////////////////////////////////////////////////////////////////////////////////////
	// VARS
	//
	public string _name = string.Empty;
	public int _heroUnlockCost = 1000;
	public GameObject _shieldIcon;
	public GameObject _doubleCoinIcon;
	public HeroWalletInfo.HeroType _heroType;
	public bool _iapHero;
	public HeroUpgradeLevels[] _heroUpgradeLevels;
	public int[] _magnetCosts;
	public bool _isLimitedOffer;
	/// <summary>
	/// Day and month bounds of the limited offer, each defaulting to 1. Nothing in this class
	/// compares them with a date.
	/// </summary>
	public int _timeLimitDayFrom = 1;
	public int _timeLimitDayTo = 1;
	public int _timeLimitMonthFrom = 1;
	public int _timeLimitMonthTo = 1;
	////////////////////////////////////////////////////////////////////////////////////////
	// PROPERTIES
	//
	public GameObject ShieldIcon {
		get { return _shieldIcon; }
	}

	public GameObject DoubleCoinIcon {
		get { return _doubleCoinIcon; }
	}

	public int HeroUnlockCost {
		get { return _heroUnlockCost; }
	}

	public string Name {
		get { return _name; }
	}

	public bool IapHero {
		get { return _iapHero; }
	}
	
	public bool IsLimitedOffer {
		get { return _isLimitedOffer; }
	}
	
	public int TimeLimitDayFrom {
		get { return _timeLimitDayFrom; }
	}
	
	public int TimeLimitDayTo {
		get { return _timeLimitDayTo; }
	}
	
	public int TimeLimitMonthFrom {
		get { return _timeLimitMonthFrom; }
	}
	
	public int TimeLimitMonthTo {
		get { return _timeLimitMonthTo; }
	}
	
	public HeroWalletInfo.HeroType HeroType {
		get { return _heroType; }
	}

	public HeroUpgradeLevels[] HeroUpgradeLevels {
		get { return _heroUpgradeLevels; }
	}

	public int[] MagnetCosts {
		get { return _magnetCosts; }
	}

	//////////////////////////////////////////////////////////////////////////////
	// METHODS
		public int GetUpgradeAtribute(int level, HeroUpgrade.AttributeType atributeType){
		// Returns the quantity of the first pair in that level that matches the attribute type,
		// and 0 if none matches. For example, with three levels, level 3 returns 0 without
		// indexing the array. If one level lists an attribute twice, only the first quantity
		// counts.
		if(level >= 0 && level < _heroUpgradeLevels.Length){

			foreach(HeroUpgradePair pair in _heroUpgradeLevels[level].AttributeUpgrades){

				if(pair.Type == atributeType){
					return pair.Quantity;
				}
			}
		}
		return 0;
	}
}
