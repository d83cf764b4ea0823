using System.Collections.Generic;
using TabTale;
using TabTale.Plugins.PSDK;
using UnityEngine;

public class PsdkIapService : IapService {
  public PsdkIapService() {
    PsdkSingleton<PsdkEventSystem>.Instance.onBillingPurchased += OnItemPurchased;
    PsdkSingleton<PsdkEventSystem>.Instance.onBillingPurchaseRestored += OnPurchasesRestored;
  }

  public override bool IsPurchased(IapItem item) {
    var itemId = GetItemId(item);
    if (itemId == null) {
      return false;
    }
    return PSDKMgr.Instance.GetBilling().IsPurchased(itemId);
  }

  public override string GetItemPrice(IapItem item) {
    var itemId = GetItemId(item);
    if (itemId == null) {
      return null;
    }
    return PSDKMgr.Instance.GetBilling().GetLocalizedPriceString(itemId);
  }

  protected override void InitiatePurchaseImpl(IapItem item) {
    var itemId = GetItemId(item);
    if (itemId == null) {
      return;
    }
    PSDKMgr.Instance.GetBilling().PurchaseItem(itemId);
  }

  protected override void RestorePurchasesImpl() {
    PSDKMgr.Instance.GetBilling().RestorePurchases();
  }

  private void OnItemPurchased(PurchaseIAPResult iapResult) {
    var iapService = PSDKMgr.Instance.GetBilling();
    if (iapResult.result == BILLING_RESULT.SUCCESS && iapResult.error == BILLING_ERROR.NONE) {
      var itemId = iapService.GetMainId(iapResult.purchasedItem.id);
      var item = GetItemById(itemId);
      if (!item.HasValue) {
        return;
      }
      NotifyPurchaseComplete(item.Value);
    }
  }

  private void OnPurchasesRestored(bool isSuccess) {
    if (isSuccess) {
      NotifyRestoreSuccessful();
    }
  }

  private static string GetTransactionServer() {
#if UNITY_IPHONE
    return "NOTSET";
#elif UNITY_ANDROID
    return "GOOGLE";
#elif UNITY_WP8
    return "MS";
#else
    return "NOTSET";
#endif
  }

  private void LogTransactionEvent(InAppPurchasableItem item, string itemName, string itemPrice) {
    var eventParameters = new Dictionary<string, object> {
      { "productID", item.id },
      { "isInitiator", true },
      { "transactionName", string.Format("Purchase {0}", item.id) },
      { "transactionID", item.transactionId },
      { "transactionType", "purchase" },
      { "transactionReceipt", item.receipt },
      { "transactionServer", GetTransactionServer() },
      {
        "productsReceived",
        new Dictionary<string, object> {
          {
            "items",
            new[] {
              new Dictionary<string, object> {
                {
                  "item",
                  new Dictionary<string, object> {
                    { "itemName", itemName },
                    { "itemType", itemName },
                    { "itemAmount", 1 } // 1 represents a single item purchased
                  }
                }
              }
            }
          }
        }
      },
      {
        "productsSpent",
        new Dictionary<string, object> {
          {
            "realCurrency",
            new Dictionary<string, object> {
              { "realCurrencyType", item.currency },
              { "realCurrencyAmount", itemPrice }
            }
          }
        }
      }
    };
    AnalyticsService.Instance.LogEvent("transaction", eventParameters);
  }
}
