/// <summary>
/// Order follows IapService.ITEM_IDS.
/// </summary>
public enum IapItem
{
	NoAds,
	HundredCoins,
	FourHundredCoins,
	TwoThousandCoins,
	StarterPack
}
