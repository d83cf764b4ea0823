/*
 * Base for in-app purchase backends, reached through a static Instance that starts as
 * NullIapService. InitiatePurchase and RestorePurchases open the NoInternet popup when there is no
 * network and otherwise hand off to the subclass Impl methods. Subclasses report results through
 * NotifyPurchaseComplete and NotifyRestoreSuccessful, which raise static events.
 */
using System;
using UnityEngine;

public abstract class IapService {
  private static IapService mService = new NullIapService();

  /// <summary>
  /// Indexed by IapItem value in both directions, by GetItemId and GetItemById, so this order must
  /// match the enum.
  /// </summary>
  private readonly string[] ITEM_IDS = new string[] {
      "noads",
      "hundredcoins",
      "fourhundredcoins",
      "twothusandscins",
      "starterpack",
  };

  /// <summary>
  /// Owning any one of these items turns ads off.
  /// </summary>
  private readonly IapItem[] NO_ADS_ITEMS = new[] {
      IapItem.NoAds,
      IapItem.StarterPack
  };

  public static event Action<IapItem> OnPurchaseComplete;

  public static event Action OnRestoreSuccessful;

  public static IapService Instance {
    get {
      return mService;
    }
  }

  public void InitiatePurchase(IapItem item) {
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      PopupManager.Instance.OpenPopup(Popup.NoInternet);
      return;
    }
    InitiatePurchaseImpl(item);
  }

  public void RestorePurchases() {
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      PopupManager.Instance.OpenPopup(Popup.NoInternet);
      return;
    }
    RestorePurchasesImpl();
  }

  public abstract bool IsPurchased(IapItem item);

  public abstract string GetItemPrice(IapItem item);

  protected abstract void InitiatePurchaseImpl(IapItem item);
  protected abstract void RestorePurchasesImpl();

  public string GetItemId(IapItem item) {
    // An item value outside the five entries throws IndexOutOfRangeException.
    return ITEM_IDS[(int)item];
  }

  public bool AreAdsDisabled() {
    foreach (var noAdsItem in NO_ADS_ITEMS) {
      if (IsPurchased(noAdsItem)) {
        return true;
      }
    }

    return false;
  }

  public static void SetServiceImplementation(IapService service) {
    IapService.mService = service;
  }

  protected void NotifyPurchaseComplete(IapItem item) {
    if (OnPurchaseComplete != null) {
      OnPurchaseComplete(item);
    }
  }

  protected void NotifyRestoreSuccessful() {
    if (OnRestoreSuccessful != null) {
      OnRestoreSuccessful();
    }
  }

  protected IapItem? GetItemById(string itemId) {
    // Needs an exact match; an unknown id returns null rather than throwing.
    var index = Array.FindIndex(ITEM_IDS, item => item.Equals(itemId));
    if (index == -1) {
      return null;
    }
    return (IapItem)index;
  }
}
