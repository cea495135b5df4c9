/// <summary>
/// Kind of in-app purchase; IAPProduct assets name their kind by these members.
/// </summary>
public enum IAPType
{
	None,
	CoinPack1,
	CoinPack2,
	CoinPack3,
	CoinPack4,
	NoAdsBoost,
	IAPHero,
	Shield,
	DoubleCoin,
	Pack
}
