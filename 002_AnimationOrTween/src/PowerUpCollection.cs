/*
 * Holds the configured power-ups and, in Awake, indexes them by boost type, so lookups by type
 * return the matching PowerupConfig, or null when none is configured.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpCollection : MonoBehaviour
{
    public PowerupConfig[] _powerups;
    private Dictionary<BoostWalletInfo.BoostType, PowerupConfig> _powerUpIndexed;
    public PowerupConfig[] Powerups
    {
        get { return _powerups; }
    }

    void Awake()
    {
       _powerUpIndexed = new Dictionary<BoostWalletInfo.BoostType, PowerupConfig>();
        foreach (var powerup in _powerups)
        {
            // Dictionary.Add throws on a repeated key, so each boost type may appear only once in
            // _powerups.
            _powerUpIndexed.Add(powerup.Type, powerup);
        }
    }
	// Use this for initialization
	void Start () 
	{
	}
	

    public PowerupConfig GetPowerupConfigOfType(BoostWalletInfo.BoostType type)
    {
        PowerupConfig config = null;
        if (_powerUpIndexed.ContainsKey(type))
        {
            config = _powerUpIndexed[type];
        }
        return config;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
