/*
 * Holds one store entry's display data as a Unity asset: name, description, currency-pack text
 * split around a coin, a sprite and an icon object, mostly exposed through properties over public
 * serialized fields.
 */
using UnityEngine;

public class StoreItem : ScriptableObject {
	public string _itemName;
	public string _currencyPackTextBeforeCoin;
	public string _currencyPackTextAfterCoin;
	public string _itemDescription;
	public UISprite _dealImage;
	public GameObject CardIcon;
	
	public string ItemName
	{
		set { _itemName = value; }
		get { return _itemName; }
	}
	public string CurrencyPackTextBeforeCoin
	{
		set { _currencyPackTextBeforeCoin = value; }
		get { return _currencyPackTextBeforeCoin; }
	}
	public string CurrencyPackTextAfterCoin
	{
		set { _currencyPackTextAfterCoin = value; }
		get { return _currencyPackTextAfterCoin; }
	}
	public string ItemDescription
	{
		set { _itemDescription = value; }
		get { return _itemDescription; }
	}
	/// <summary>
	/// This property has no setter, but the public field behind it can still be assigned directly
	/// or in the Inspector.
	/// </summary>
	public UISprite DealImage
	{
		get { return _dealImage; }
	}
	
	public enum ItemType
	{
		Boost,
		Vehicle,
		Bank,
		Adv,
		SpecialOfferPack
	};

	private void Start () {	}
	
	private void Update () {}
}
