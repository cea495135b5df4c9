/// <summary>
/// Pairs a hero attribute with an upgrade level. Count comes after the six real attributes, so its
/// value, 6, equals their number.
/// </summary>
public class HeroUpgrade
{

    public enum AttributeType{
        FireRate,
        Magnet,
        Range,
        Power,
        Shield,
        DoubleCoin,
        Count
    }

    private AttributeType _type;
    private int _lvl;

    #region Properties
    public AttributeType Type
    {
        get{ return _type; }
        set{ _type = value; }
    }

    public int Level
    {
        get{ return _lvl; }
        set{ _lvl = value; }
    }
    #endregion Properties

}
