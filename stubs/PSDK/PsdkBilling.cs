// Stand-in for the game's SDK (PSDK), written from the game's calls: billing. It answers unpaid:
// nothing is purchased, prices are unknown (null), a purchase ends (next frame) in the purchased
// event with a failed result and a restore reports failure. Only a test's own calls (internal,
// visible to the tests alone) report a successful purchase (CompletePurchaseForTest) or make the
// restores that follow succeed (SucceedRestoresForTest).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TabTale.Plugins.PSDK;

[assembly: InternalsVisibleTo("Tests")]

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
		private bool mRestoreSucceeds;

		/// <summary>
		/// For tests only: records the item as purchased and raises the purchased event with a
		/// successful result, as the store would after a paid purchase.
		/// </summary>
		internal static void CompletePurchaseForTest(string iapId)
		{
			((PsdkBilling)PSDKMgr.Instance.GetBilling()).mPurchased.Add(iapId);
			PsdkUtils.Print("billing purchase " + iapId + " -> success (test)");
			PsdkEventSystem.Instance.RaiseBillingPurchased(CreateResult(iapId, BILLING_RESULT.SUCCESS, BILLING_ERROR.NONE));
		}

		/// <summary>
		/// For tests only: the restores that follow report success, as the store would for a user
		/// with earlier purchases.
		/// </summary>
		internal static void SucceedRestoresForTest()
		{
			((PsdkBilling)PSDKMgr.Instance.GetBilling()).mRestoreSucceeds = true;
		}

		public void InitBilling() { PsdkUtils.Print("billing init"); }
		public bool IsPurchased(string itemId) { return mPurchased.Contains(itemId); }
		public string GetLocalizedPriceString(string itemId) { return null; }

		public void PurchaseItem(string itemId)
		{
			PsdkUtils.Print("billing purchase " + itemId + " -> failed");
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() => eventSystem.RaiseBillingPurchased(CreateResult(itemId, BILLING_RESULT.FAILED, BILLING_ERROR.FAILED)));
		}

		public void RestorePurchases()
		{
			PsdkUtils.Print("billing restore -> " + (mRestoreSucceeds ? "success (test)" : "failed"));
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() => eventSystem.RaiseBillingPurchaseRestored(mRestoreSucceeds));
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
