/*
 * Holds the data for one sponsor reward item as a Unity asset: name, reward amount, sponsor kind,
 * button and currency-pack text, description, price flag and a card icon object. Public fields are
 * serialized and edited in the inspector, while the properties wrap them for code.
 */
using UnityEngine;

public class SponsorItem : ScriptableObject
{
	/// <summary>
	/// Each member has an explicit number because Unity stores enum fields as integers, so
	/// renumbering would change which sponsor existing assets select.
	/// </summary>
	public enum SponsorsType
	{
		Tapjoy = 0,
		AdColony = 1,
		Vungle = 2,
		ChartBoost = 3,
		FacebookLike = 4,
		TwitterFollow = 5,
		Adv = 6,
		MediaBrix = 7,
		FacebookZombieLike = 8,
		Heyzap = 9,
		AdBuddiz = 10,
		Soma = 11
	}

	public string _itemName;

	public int _amountOfReward;

	public SponsorsType _sponsorType;

	public string _buttomText;

	public string _currencyPackTextBeforeCoin;

	public string _currencyPackTextAfterCoin;

	public string _itemDescription;

	/// <summary>
	/// New assets start with this set to true.
	/// </summary>
	public bool _hasPrice = true;

	/// <summary>
	/// Private and unmarked, so Unity does not serialize it.
	/// </summary>
	private bool _consumed;

	public GameObject CardIcon;

	
	public string ItemName
	{
		get
		{
			return _itemName;
		}
		set
		{
			_itemName = value;
		}
	}

	/// <summary>
	/// There is no setter, so code can only read this value.
	/// </summary>
	public int AmountOfReward
	{
		get
		{
			return _amountOfReward;
		}
	}

	public SponsorsType SponsorType
	{
		get
		{
			return _sponsorType;
		}
		set
		{
			_sponsorType = value;
		}
	}

	public string ButtomText
	{
		get
		{
			return _buttomText;
		}
		set
		{
			_buttomText = value;
		}
	}

	public string CurrencyPackTextBeforeCoin
	{
		get
		{
			return _currencyPackTextBeforeCoin;
		}
		set
		{
			_currencyPackTextBeforeCoin = value;
		}
	}

	public string CurrencyPackTextAfterCoin
	{
		get
		{
			return _currencyPackTextAfterCoin;
		}
		set
		{
			_currencyPackTextAfterCoin = value;
		}
	}

	public string ItemDescription
	{
		get
		{
			return _itemDescription;
		}
		set
		{
			_itemDescription = value;
		}
	}

	public bool Consumed
	{
		get
		{
			return _consumed;
		}
		set
		{
			_consumed = value;
		}
	}

	public bool HasPrice
	{
		get
		{
			return _hasPrice;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
