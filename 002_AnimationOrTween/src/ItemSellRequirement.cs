using UnityEngine;

/// <summary>
/// Sell requirement attached to an item; none is the only type.
/// </summary>
public class ItemSellRequirement : MonoBehaviour {

    


    public ItemSellRequerimentType _type;

    public enum ItemSellRequerimentType
    {
        none
    }

    public int _quantity;

    public ItemSellRequerimentType Type
    {
        get { return _type; }
        set { _type = value; }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
