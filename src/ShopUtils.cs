/// <summary>
/// Maps StoreEntryLocation to a string by enum value, so the array order must match the enum.
/// </summary>
public class ShopUtils {
  private static readonly string[] SHOP_ENTRY_TYPE = new[] {
      "mainScreen",
      "gameScreen",
      "postScreen",
      "coinsForRevive",
      "coinsForSkipLevel",
  };

  public static string GetShopEntryTypeString(StoreEntryLocation type) {
    return SHOP_ENTRY_TYPE[(int)type];
  }
}
