using UnityEngine;

/// <summary>
/// Brag image of one hero, used for Facebook posts.
/// </summary>
[System.Serializable]
public class BragHeroIcon
{
	public HeroWalletInfo.HeroType _type;
	public Texture2D _icon;

	public HeroWalletInfo.HeroType Type { get { return _type; } }
	public Texture2D Icon { get { return _icon; } }
}
