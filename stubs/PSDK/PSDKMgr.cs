// Stand-in for the game's SDK (PSDK), written from the game's calls: the manager that sets the SDK
// up and hands out its services. Every call the game makes that a player would notice is printed on
// one line to standard output as "[psdk] <what was asked>" (analytics events: see PsdkAnalytics.cs).
using System;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	public class PSDKMgr
	{
		private static readonly PSDKMgr smInstance = new PSDKMgr();

		private readonly PsdkLocationManager mLocations = new PsdkLocationManager();
		private readonly PsdkRewardedAds mRewardedAds = new PsdkRewardedAds();
		private readonly PsdkBanners mBanners = new PsdkBanners();
		private readonly PsdkNativeCampaign mNativeCampaign = new PsdkNativeCampaign();
		private readonly PsdkAnalytics mAnalytics = new PsdkAnalytics();
		private readonly PsdkConsent mConsent = new PsdkConsent();
		private readonly PsdkRateUs mRateUs = new PsdkRateUs();
		private readonly PsdkAppLifeCycleManager mAppLifeCycleManager = new PsdkAppLifeCycleManager();
		private readonly PsdkGameLevelData mGameLevelData = new PsdkGameLevelData();
		private PsdkBilling mBilling = new PsdkBilling();
		private PsdkSocial mSocial = new PsdkSocial();

		public static PSDKMgr Instance { get { return smInstance; } }

		/// <summary>
		/// Always succeeds; starts from a fresh event system, billing and sign-in, so a scene built
		/// again in the same process keeps nothing of the one before.
		/// </summary>
		public bool Setup(string language = null, string configJson = null)
		{
			PsdkSingleton<PsdkEventSystem>.Renew();
			mBilling = new PsdkBilling();
			mSocial = new PsdkSocial();
			PsdkUtils.Print("setup");
			return true;
		}

		/// <summary>
		/// Raises ready, rewarded-ad-ready and configuration-loaded in the next frame, each on its own
		/// as separate callbacks would arrive.
		/// </summary>
		public void AppIsReady()
		{
			PsdkUtils.Print("appIsReady");
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(eventSystem.RaiseReady);
			eventSystem.Later(eventSystem.RaiseRewardedAdReady);
			eventSystem.Later(eventSystem.RaiseConfigurationLoaded);
		}

		/// <summary>
		/// The game handles the back button itself.
		/// </summary>
		public bool OnBackPressed()
		{
			PsdkUtils.Print("onBackPressed -> false");
			return false;
		}

		public IPsdkLocationManagerService GetLocationManagerService() { return mLocations; }
		public IPsdkRewardedAds GetRewardedAdsService() { return mRewardedAds; }
		public IPsdkBanners GetBannersService() { return mBanners; }
		public IPsdkNativeCampaign GetNativeCampaign() { return mNativeCampaign; }
		public IPsdkBilling GetBilling() { return mBilling; }
		public IPsdkAnalytics GetAnalyticsService() { return mAnalytics; }
		public IPsdkSocial GetSocial() { return mSocial; }
		public IPsdkConsent GetConsentService() { return mConsent; }
		public IPsdkRateUs GetRateUs() { return mRateUs; }
		public IPsdkAppLifeCycleManager GetAppLifecycleManager() { return mAppLifeCycleManager; }
		public IPsdkGameLevelData GetGameLevelDataService() { return mGameLevelData; }
	}

	public static class PsdkUtils
	{
		public static void NativeLog(string msg) { Print(msg); }
		internal static void Print(string text) { Console.WriteLine("[psdk] " + text); }
		internal static bool IsOffline() { return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	public interface IPsdkService
	{
		void psdkStartedEvent();
	}

	public interface IPsdkAppsFlyer : IPsdkService
	{
		void ReportPurchase(string price, string currency);
		IPsdkAppsFlyer GetImplementation();
	}
}
