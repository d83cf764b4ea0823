/// <summary>
/// Order follows ShopUtils.SHOP_ENTRY_TYPE.
/// </summary>
public enum StoreEntryLocation
{
	MainScreen,
	GameScreen,
	PostGameRunScreen,
	CoinsForRevive,
	CoinsForSkipLevel
}
