/// <summary>
/// Holds one owned boost type with its quantity and a flag marking it used in the current round.
/// PlayerWallet keeps one of these per type and changes Quantity as boosts are added or consumed.
/// </summary>
public class BoostWalletInfo
{
    #region "Private Variables"
    private BoostType _type;
    private int _quantity;
    /// <summary>
    /// Set true by PlayerWallet.ConsumeBoost; nothing shown resets it.
    /// </summary>
    private bool _consumedThisRound;

    #endregion

    #region "Consctructor"
    public BoostWalletInfo( BoostType type, int quantity )
    {
        _type = type;
        _quantity = quantity;
    } 
    #endregion

    #region "Properties"
    public BoostType Type
    {
        get{ return _type; }
        set{ _type = value; }
    }   
    
    public int Quantity
    {
        get{ return _quantity; }
        set{ _quantity = value; }
    } 

    public bool ConsumedThisRound
    {
        get{ return _consumedThisRound; }
        set{ _consumedThisRound = value; }
    }

    #endregion


    /// <summary>
    /// Count bounds the loop in PlayerWallet.LoadBoosts, so None, placed after it, is never loaded.
    /// </summary>
    public enum BoostType{
        DoubleCoins = 0,
        HeadStart,
        SuperHeadStart,
        DoubleDamage,
        DoublePoints,
        Revive,
        Count,
        None
    }
}
