/*
 * Serializable record pairing a hero type with its icon and preview objects, exposed through
 * read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class HeroPanelInfo
{
	public HeroWalletInfo.HeroType _heroType;
	public GameObject _heroIcon;
	public GameObject _heroPreview;

	public HeroWalletInfo.HeroType HeroType{
		get{
			return _heroType;
		}
	}
	public GameObject HeroIcon{
		get{
			return _heroIcon;
		}
	}
	public GameObject HeroPreview{
		get{
			return _heroPreview;
		}
	}
}
