/*
 * Holds one hero's ownership flag, level and per-attribute upgrade levels, backed by PlayerPrefs
 * integer keys built from enum names. The constructor reads the owned flag, then calls
 * LoadHeroLevelAndUpgrades, which rebuilds the upgrade list with one entry per attribute index
 * below Count, falling back to defaults from PlayerSaveUtil. Properties and upgrade setters change
 * only memory; SaveHeroLevelAndUpgrades writes everything back with the same key scheme, so load
 * and save keys must stay matched.
 */
using UnityEngine;
using System.Collections;

public class HeroWalletInfo
{
    public enum HeroType
    {
        Any = -1,
        Girl,
        Ninja,
        BlackChick,
        Dash,
        Santa,
        Count,
        None,
    }

    private HeroType _type;
    public HeroType Type{ get { return _type; } set { _type = value; } }

    private bool _owned;
    public bool Owned{ get { return _owned; } set { _owned = value; } }

    private int _heroLevel;
    public int HeroLevel {get{ return _heroLevel; } set{ _heroLevel = value; } }


    // Array List stuff ----------------
    private ArrayList _heroUpgrades;

    public HeroWalletInfo(HeroType type){
        _type = type;

        string heroTypeStr = System.Enum.GetName(typeof(HeroType), _type); // convert our enum to a string

        // Any nonzero stored value counts as owned; a missing key yields 0, so not owned.
        _owned = PlayerPrefs.GetInt("HeroOwned" + heroTypeStr, 0) == 0 ? false : true;

        // for now instantiating girl as owned
        if(_type == HeroType.Girl){
            // Overrides whatever was stored, so a later save writes 1 for Girl.
            _owned = true;
        }

        // load from our PlayerPrefs
        LoadHeroLevelAndUpgrades();
    }

    /// <summary>
    /// Linear search of the list; returns 0 when no entry matches, such as for Count.
    /// </summary>
    public int GetUpgradeLevel(HeroUpgrade.AttributeType type){
        foreach(HeroUpgrade hu in _heroUpgrades){
            if(hu.Type == type){
                return hu.Level;
            }
        }
        return 0;
    }

    /// <summary>
    /// Overwrites the level of each matching entry with amount instead of adding to it; a type with
    /// no entry is ignored.
    /// </summary>
    public void AddUpgradeOfType(HeroUpgrade.AttributeType type, int amount)
    {
        foreach(HeroUpgrade hu in _heroUpgrades){
            if(hu.Type == type){
                hu.Level = amount;
            }
        }
    }

    public void LoadHeroLevelAndUpgrades(){
        // A fresh list on every call, so reloading discards any unsaved in-memory levels.
        _heroUpgrades = new ArrayList();

        string heroTypeStr = System.Enum.GetName(typeof(HeroType), _type);

        // For Ninja the key is "HeroLevelNinja"; a missing key gives level 0.
        _heroLevel = PlayerPrefs.GetInt("HeroLevel" + heroTypeStr, 0);

        // load all of our upgrades for this hero
        for(int i = 0; i < (int)HeroUpgrade.AttributeType.Count; i++){
            HeroUpgrade hu = new HeroUpgrade();
            hu.Type = (HeroUpgrade.AttributeType)i;
            string huTypeStr = System.Enum.GetName(typeof(HeroUpgrade.AttributeType), (HeroUpgrade.AttributeType)i);

            int defaultLvl = PlayerSaveUtil.Instance.GetDefaultUpgradeLvl(_type, (HeroUpgrade.AttributeType)i);

            // Key joins hero and attribute names with no separator; the default applies only when
            // the key is absent.
            hu.Level = PlayerPrefs.GetInt("HeroUpgrade" + heroTypeStr + huTypeStr, defaultLvl);

            _heroUpgrades.Add(hu); // add it to our list
        }
    }

    public void SaveHeroLevelAndUpgrades(){
        string heroTypeStr = System.Enum.GetName(typeof(HeroType), _type);

        PlayerPrefs.SetInt("HeroOwned" + heroTypeStr, _owned? 1 : 0);

        PlayerPrefs.SetInt("HeroLevel" + heroTypeStr, _heroLevel);

        PlayerPrefs.SetInt("HeroOwned" + heroTypeStr, _owned? 1 : 0);

        for(int i = 0; i < _heroUpgrades.Count; i++){ // loop through our hero upgrades
            HeroUpgrade hu = (HeroUpgrade) _heroUpgrades[i];

            string huTypeStr = System.Enum.GetName(typeof(HeroUpgrade.AttributeType), hu.Type);

            PlayerPrefs.SetInt("HeroUpgrade" + heroTypeStr + huTypeStr, hu.Level);
        }
    }
}
