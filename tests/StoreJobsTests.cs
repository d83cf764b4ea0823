using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreJobsTests
{
	// The coins button on the title opens the store, logged as entered from the main screen.
	[Fact]
	public void CoinsIndicatorOpensTheStore()
	{
		TestScene.Start();
		string output = TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked", "screen");
		Assert.Contains("popups: Store", output);
		Assert.Contains("[analytics] shopEntered {shopName=Store, missionID=1, shopEntryType=mainScreen", output);
		TestScene.AssertNoException(output);
	}

	// A coin pack bought with billing unpaid adds nothing; a paid purchase is credited (+400) and saved.
	[Fact]
	public void CoinPackIsCreditedOnlyWhenPaid()
	{
		TestScene.Start();
		string output = TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked", "click StorePopup.OnHundredCoinsClicked", "wait 0.2");
		Assert.Contains("[psdk] billing purchase hundredcoins -> failed", output);
		Assert.Equal(5, CoinManager.Instance.TotalCoins);

		PsdkBilling.CompletePurchaseForTest("fourhundredcoins");
		Assert.Equal(405, CoinManager.Instance.TotalCoins);
		Assert.Equal(405, PlayerPrefs.GetInt("totalCoins"));
		TestScene.AssertNoException(output);
	}

	// No-ads bought unpaid leaves ads on and the button live; once paid, the store's and the title panel's no-ads buttons are disabled.
	[Fact]
	public void NoAdsDisablesItsButtonsOnlyWhenPaid()
	{
		TestScene.Start();
		string output = TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked", "click StorePopup.OnNoAdsClicked", "wait 0.2");
		Button storeButton = TestScene.Field<Button>(SceneBuilder.Get<StorePopup>(), "mNoAdsButton");
		Assert.False(IapService.Instance.AreAdsDisabled());
		Assert.True(storeButton.interactable);

		PsdkBilling.CompletePurchaseForTest("noads");
		Assert.True(IapService.Instance.AreAdsDisabled());
		Assert.False(storeButton.interactable);
		Assert.False(TestScene.Field<Button>(SceneBuilder.Get<ButtonPanel>(), "mNoAdsButton").interactable);
		TestScene.AssertNoException(output);
	}

	// Winning level 10 activates the 48-hour starter-pack offer and the success screen shows it with its countdown; buying it unpaid adds nothing and the offer stays; paid, it gives 500 coins and ends.
	[Fact]
	public void StarterPackOfferedAtLevelTenAndCreditedOnlyWhenPaid()
	{
		string output = GameplayJobsTests.StartAt(9) + TestScene.Run("wait 1", "tap", "wait 1.38", "hold 0.3", "wait 2.58", "hold 0.3", "wait 12", "screen");
		Assert.Contains("state: LevelSuccessful", output);
		Assert.Contains("popups: StarterPack", output);
		Assert.Matches("mTimerLabel: 47:59:5[0-9]", output);
		Assert.Equal("Active", PlayerPrefs.GetString("starterPackState"));

		output += TestScene.Run("click StarterPackPopup.OnBuyButtonClicked", "wait 0.2");
		Assert.Contains("[psdk] billing purchase starterpack -> failed", output);
		Assert.Equal(5, CoinManager.Instance.TotalCoins);
		Assert.Equal("Active", PlayerPrefs.GetString("starterPackState"));

		PsdkBilling.CompletePurchaseForTest("starterpack");
		Assert.Equal(505, CoinManager.Instance.TotalCoins);
		Assert.Equal("Expired", PlayerPrefs.GetString("starterPackState"));
		TestScene.AssertNoException(output);
	}

	// The menu's restore button is hidden off iOS; a restore as it would call it opens the restore-successful popup only when the store confirms it (armed by the test), not when it fails.
	[Fact]
	public void OnlyAConfirmedRestoreOpensRestoreSuccessful()
	{
		string output = TestScene.Start() + TestScene.Run("wait 1.1", "click HudView.OnMenuButtonClicked");
		Assert.False(TestScene.Field<Button>(SceneBuilder.Get<MenuPopup>(), "mRestorePurchasesButton").gameObject.activeSelf);
		IapService.Instance.RestorePurchases();
		output += TestScene.Run("wait 0.2", "screen");
		Assert.Contains("popups: Menu\n", output);

		PsdkBilling.SucceedRestoresForTest();
		IapService.Instance.RestorePurchases();
		output += TestScene.Run("wait 0.2", "screen");
		Assert.Contains("popups: Menu > RestoreSuccessful\n", output);
		TestScene.AssertNoException(output);
	}

	// Billing knows no prices: the store's four price labels read "Unavailable".
	[Fact]
	public void StorePricesReadUnavailable()
	{
		TestScene.Start();
		string output = TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked", "screen");
		foreach (string label in new[] { "mHundredCoinsPriceText", "mFourHundredCoinsPriceText", "mTwoThousandConsPriceText", "mNoAdsPriceText" })
		{
			Assert.Contains("  " + label + ": Unavailable\n", output);
		}
		TestScene.AssertNoException(output);
	}

	// Offline, the store's video button is off and gives no coins, and a store purchase and a rate-us click open the no-internet popup instead: no purchase starts, no rating is marked.
	[Fact]
	public void OfflineStoreAndRateUsOfferNothing()
	{
		TestScene.Start(online: false);
		string output = TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked", "click StorePopup.OnRvButtonClicked", "wait 0.2");
		Assert.False(TestScene.Field<Button>(SceneBuilder.Get<StorePopup>(), "mRvButton").interactable);
		Assert.Equal(5, CoinManager.Instance.TotalCoins);
		Assert.DoesNotContain("rvWatched", output);

		output += TestScene.Run("click StorePopup.OnHundredCoinsClicked", "screen");
		Assert.Contains("popups: Store > NoInternet", output);
		Assert.DoesNotContain("billing purchase", output);

		output += TestScene.Run("click NoInternetPopup.OnCloseButtonClicked", "click StorePopup.OnCloseButtonClicked", "click ButtonPanel.OnRateUsButtonClicked", "screen");
		Assert.Contains("popups: NoInternet", output);
		Assert.DoesNotContain("rateUs show", output);
		Assert.Equal(0, PlayerPrefs.GetInt("wasRateGiven"));
		TestScene.AssertNoException(output);
	}
}
