/*
 * ScriptableObject asset that describes one entry of a special offer: an IAP product, a store
 * item, an icon prefab, a description and a percentage off, all exposed through read-only
 * properties. A ScriptableObject receives no Start or Update calls.
 */
using UnityEngine;

public class SpecialOfferProduct : ScriptableObject {

    [SerializeField]
    public IAPProduct _iapIncluded;
    [SerializeField]
    public StoreItem _storeItensIncluded;
    [SerializeField]
    public GameObject _icon;
    [SerializeField]
    public string _description;
    [SerializeField]
    public int _percentageOff;

    public IAPProduct IapIncluded
    {
        get { return _iapIncluded; }
    }

    public StoreItem StoreItenIncluded
    {
        get { return _storeItensIncluded; }
    }

    public GameObject Icon
    {
        get { return _icon; }
    }

    public string Description
    {
        get { return _description; }
    }

    public int PercentageOff
    {
        get { return _percentageOff; }
    }


    void Start () {
    }
	
	void Update () {
	
	}
}
