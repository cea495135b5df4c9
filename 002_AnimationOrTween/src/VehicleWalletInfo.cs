/// <summary>
/// One vehicle type paired with one upgrade type and its level. PlayerWallet keeps one instance per
/// pair and raises Level through AddVehicleLvl.
/// </summary>
public class VehicleWalletInfo
{
    #region private Variables

    private VehicleType _type;
    private VehicleUpgradeType _upgradeType;
    private int _lvl;

    #endregion private Variables
    
    public VehicleWalletInfo( VehicleType type, VehicleUpgradeType upgradeType, int level )
    {
        _type = type;
        _upgradeType = upgradeType;
        _lvl = level;
    
    }

    #region Properties
    public VehicleType Type
    {
        get{ return _type; }
        set{ _type = value; }
    }

    public VehicleUpgradeType UpgradeType
    {
        get{ return _upgradeType; }
        set{ _upgradeType = value; }
    }

    public int Level
    {
        get{ return _lvl; }
        set{ _lvl = value; }
    }

    #endregion Properties

    /// <summary>
    /// Count bounds the load loop in PlayerWallet, so Rand and Any, placed after it, are never
    /// loaded or saved there.
    /// </summary>
    public enum VehicleType{
        Basic = 0,
        Mecha,
        LawnMower,
        Count,
        Rand,
        Any,
    }

    public enum VehicleUpgradeType{
        TransformationTime = 0,
        Empower,
        DoublePoints,
        Count,
        Rand
    }
}
