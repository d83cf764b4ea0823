/// <summary>
/// Completes every purchase and restore at once, yet IsPurchased stays false, so AreAdsDisabled
/// returns false.
/// </summary>
public class NullIapService : IapService {
  public override string GetItemPrice(IapItem item) {
    return "$0.01";
  }

  public override bool IsPurchased(IapItem item) {
    return false;
  }

  protected override void InitiatePurchaseImpl(IapItem item) {
    NotifyPurchaseComplete(item);
  }

  protected override void RestorePurchasesImpl() {
    NotifyRestoreSuccessful();
  }
}
