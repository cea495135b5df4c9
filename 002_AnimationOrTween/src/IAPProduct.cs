/*
 * Holds one sellable product as a ScriptableObject asset whose values come from its serialized
 * public fields. IAPManager keys every lookup and grant on ProductGoogleID, reads ProductType,
 * HeroType and Quantity to decide what a grant gives, and uses PermanentProduct to grant without
 * consuming.
 */
using UnityEngine;

public class IAPProduct : ScriptableObject {
	/// <summary>
	/// Store ids and price are exposed read-only through properties; only the fields can change
	/// them.
	/// </summary>
	public string _productAppleID = string.Empty;
    public string ProductAppleID
    {
        get
        {
            return _productAppleID;
        }
    }

	public string _productGoogleID = string.Empty;
    public string ProductGoogleID
    {
        get
        {
            return _productGoogleID;
        }
    }
	
	public float _productPrice;
    public float ProductPrice
    {
        get
        {
            return _productPrice;
        }
    }

    /// <summary>
    /// Amount granted; for coin packs, the coins added to the wallet.
    /// </summary>
    public int _quantity;
    public int Quantity 
    {
        get
        {
            return _quantity;
        }
        set
        {
            _quantity = value;
        }
    }

    public IAPType _productType;
    public IAPType ProductType
    {
        get
        {
            return _productType;
        }
        set
        {
            _productType = value;
        }
    }

    public HeroWalletInfo.HeroType _heroType;
    public HeroWalletInfo.HeroType HeroType
    {
        get
        {
            return _heroType;
        }
        set
        {
            _heroType = value;
        }
    }

    public bool _permanentProduct;
    public bool PermanentProduct
    {
        get
        {
            return _permanentProduct;
        }
        set
        {
            _permanentProduct = value;
        }
    }
}
