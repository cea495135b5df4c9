/*
 * Coordinates boost power-ups for a round. The singleton is found in the scene or created on
 * demand. Load brings in the PowerUpCollection prefab, which answers config lookups until Unload
 * destroys it, and Reset clears the consumed flag on each owned boost. ActivatePowerUp first
 * notifies the PowerUpActivated listeners and then runs the matching Activate method. Each of
 * those spends one boost from the saved wallet before starting its event and gameplay effect.
 */
using System;
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    
    private PowerUpCollection _powerUpCollection;

    public PowerUpCollection PowerUpCollection
    {
        get { return _powerUpCollection; }
    }

    public Action<BoostWalletInfo.BoostType> _powerUpActivated;
    public Action<BoostWalletInfo.BoostType> PowerUpActivated
    {
        get { return _powerUpActivated; }
        set { _powerUpActivated = value; }
    }

    private static PowerUpManager _instance;

    public static PowerUpManager Instance
    {
        get
        {
            // Prefers an existing PowerUpManager in the scene; only when none exists is a new
            // GameObject made to carry one.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof (PowerUpManager)) as PowerUpManager;
                if (!_instance)
                {
                    GameObject obj = new GameObject {name = "PowerUpManager"};
                    _instance = obj.AddComponent(typeof (PowerUpManager)) as PowerUpManager;
                }
            }
            return _instance;
        }
    }

	void Start () 
	{
	}
	

	void Update () 
	{
		}

    public void Load()
    {
        // Loading again while a copy exists keeps that copy; if the loaded object is not a
        // GameObject, the cast gives null and the collection stays unset, so config lookups return
        // null.
        if (!_powerUpCollection)
        {
            var collectionObj = Instantiate(Resources.Load("Collections/PowerUpCollection")) as GameObject;
            if (collectionObj)
            {
                _powerUpCollection = collectionObj.GetComponent<PowerUpCollection>();
            }
        }
    }

    public void Reset()
    {
        // Walks every integer from 0 up to Count minus 1 as a boost type, so it covers the enum
        // only if its members are numbered from zero without gaps and Count comes last; types the
        // wallet does not hold come back null and are skipped.
        for (int i = 0; i < (int)BoostWalletInfo.BoostType.Count; i++)
        {
            BoostWalletInfo boost = PlayerSaveUtil.Instance.Wallet.HasBoostOfType((BoostWalletInfo.BoostType)i);
            if (boost != null)
            {
                boost.ConsumedThisRound = false;
            }
        }
    }

    public void Unload()
    {
        // Destroys the instantiated GameObject that holds the collection.
        if (_powerUpCollection)
        {
            // Destroy takes effect at the end of the frame; after that the stored reference tests
            // false, so a later Load instantiates a new copy.
            Destroy(_powerUpCollection.gameObject);
        }
    }

    public PowerupConfig GetPowerupConfigOfType(BoostWalletInfo.BoostType type)
    {
        PowerupConfig config = null;
        if (_powerUpCollection)
        {
            config = _powerUpCollection.GetPowerupConfigOfType(type);
        }
        return config;
    }

    public void ActivatePowerUp(BoostWalletInfo.BoostType type)
    {
        if (_powerUpActivated != null)
        {
            _powerUpActivated(type);
        }
        // Types without a case here, such as DoubleCoins, only reach the listeners;
        // ActivateDoubleCoins has to be called on its own.
        switch (type)
        {
            case BoostWalletInfo.BoostType.DoublePoints:

               ActivateDoublePoints();
               break;
            case BoostWalletInfo.BoostType.DoubleDamage:
                ActivateDoubleDamage();
                break;
            case BoostWalletInfo.BoostType.HeadStart:
                ActivateHeadStart();
                break;
            case BoostWalletInfo.BoostType.SuperHeadStart:
                ActivateSuperHeadStart();
                break;
                
        }
    }

    public void ActivateDoubleCoins()
    {
        PlayerSaveUtil.Instance.Wallet.ConsumeBoost(BoostWalletInfo.BoostType.DoubleCoins, 1);
        CollectibleManager.Instance.SetCoinType(CollectibleSpawner.CollectibleType.DoubleCoin);
    }
    public void ActivateDoublePoints()
    {
        PlayerSaveUtil.Instance.Wallet.ConsumeBoost(BoostWalletInfo.BoostType.DoublePoints, 1);
        EventManager.Instance.PlayDoublePointsEvent();
        RewardTracker.Instance.BoostPointsMultiplier = 2;
    }

    public void ActivateDoubleDamage()
    {
        PlayerSaveUtil.Instance.Wallet.ConsumeBoost(BoostWalletInfo.BoostType.DoubleDamage, 1);
        EventManager.Instance.PlayDoubleDamageEvent();
        GameManager.Instance.Hero.SetDamageMultiplier(2);
    }

    public void ActivateHeadStart()
    {
        PlayerSaveUtil.Instance.Wallet.ConsumeBoost(BoostWalletInfo.BoostType.HeadStart, 1);
        EventManager.Instance.PlayHeadStartLaunchEvent();
        LevelManager.Instance.HeadStart(500, 6.0f);
    }

    public void ActivateSuperHeadStart()
    {
        PlayerSaveUtil.Instance.Wallet.ConsumeBoost(BoostWalletInfo.BoostType.SuperHeadStart, 1);
        EventManager.Instance.PlaySuperHeadStartLaunchEvent();
        // Same steps as ActivateHeadStart, but it passes 1000 instead of 500 to HeadStart, with
        // the same 6.0f second argument.
        LevelManager.Instance.HeadStart(1000, 6.0f);
    }
}
