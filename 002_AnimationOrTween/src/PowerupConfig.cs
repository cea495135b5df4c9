/*
 * Asset data for one power-up: its normal and disabled icons and the boost type that
 * PowerUpCollection uses as its lookup key.
 */
using UnityEngine;

public class PowerupConfig : ScriptableObject {

    public GameObject _powerupIcon;
    public GameObject _powerupDisabledIcon;
    public BoostWalletInfo.BoostType _type;

    public GameObject PowerupIcon
    {
        get { return _powerupIcon; }
    }
    public GameObject PowerupDisabledIcon
    {
        get { return _powerupDisabledIcon; }
    }

    public BoostWalletInfo.BoostType Type
    {
        get { return _type; }
    }
}
