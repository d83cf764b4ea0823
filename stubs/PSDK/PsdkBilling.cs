// Stand-in for the game's SDK (PSDK), written from the game's calls: billing. It answers unpaid:
// nothing is purchased, prices are empty, a purchase ends (next frame) in the purchased event with a
// failed result and a restore reports failure. Only a test's own call to
// PsdkBilling.CompletePurchaseForTest reports a successful purchase; nothing in the game or host
// calls it.
using System.Collections.Generic;
using TabTale.Plugins.PSDK;

namespace TabTale
{
	public class InAppPurchasableItem
	{
		public string id;
		public string transactionId;
		public string receipt;
		public string currency;
	}

	public class PurchaseIAPResult
	{
		public BILLING_RESULT result;
		public BILLING_ERROR error;
		public InAppPurchasableItem purchasedItem;
	}
}

namespace TabTale.Plugins.PSDK
{
	public enum BILLING_RESULT
	{
		SUCCESS,
		FAILED
	}

	public enum BILLING_ERROR
	{
		NONE,
		FAILED
	}

	public interface IPsdkBilling
	{
		void InitBilling();
		bool IsPurchased(string itemId);
		string GetLocalizedPriceString(string itemId);
		void PurchaseItem(string itemId);
		void RestorePurchases();
		string GetMainId(string iapId);
	}

	public class PsdkBilling : IPsdkBilling
	{
		private readonly HashSet<string> mPurchased = new HashSet<string>();

		/// <summary>
		/// For tests only: records the item as purchased and raises the purchased event with a
		/// successful result, as the store would after a paid purchase.
		/// </summary>
		public static void CompletePurchaseForTest(string iapId)
		{
			((PsdkBilling)PSDKMgr.Instance.GetBilling()).mPurchased.Add(iapId);
			PsdkUtils.Print("billing purchase " + iapId + " -> success (test)");
			PsdkEventSystem.Instance.RaiseBillingPurchased(CreateResult(iapId, BILLING_RESULT.SUCCESS, BILLING_ERROR.NONE));
		}

		public void InitBilling() { PsdkUtils.Print("billing init"); }
		public bool IsPurchased(string itemId) { return mPurchased.Contains(itemId); }
		public string GetLocalizedPriceString(string itemId) { return string.Empty; }

		public void PurchaseItem(string itemId)
		{
			PsdkUtils.Print("billing purchase " + itemId + " -> failed");
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() => eventSystem.RaiseBillingPurchased(CreateResult(itemId, BILLING_RESULT.FAILED, BILLING_ERROR.FAILED)));
		}

		public void RestorePurchases()
		{
			PsdkUtils.Print("billing restore -> failed");
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() => eventSystem.RaiseBillingPurchaseRestored(false));
		}

		public string GetMainId(string iapId) { return iapId; }

		private static PurchaseIAPResult CreateResult(string itemId, BILLING_RESULT result, BILLING_ERROR error)
		{
			return new PurchaseIAPResult
			{
				result = result,
				error = error,
				purchasedItem = new InAppPurchasableItem { id = itemId }
			};
		}
	}
}
