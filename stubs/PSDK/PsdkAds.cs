// Stand-in for the game's SDK (PSDK), written from the game's calls: ads. A location (interstitial,
// session start, more apps) is ready unless there is no internet; Show raises shown in the next
// frame and closed in the frame after. The rewarded ad is ready unless there is no internet, shows
// at once and reports a completed view in the next frame. With no internet nothing is shown. The
// game's music is paused (pauseGameMusicEvent true) while a location or the rewarded ad shows and
// resumed (false) when it closes.
// Banners print what is asked; a native campaign prints what is asked and shows unless there is no
// internet.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	public interface IPsdkLocationManagerService
	{
		long ReportLocation(string location);
		bool IsLocationReady(string location);
		long Show(string location);
	}

	public interface IPsdkRewardedAds
	{
		bool IsAdReady();
		bool ShowAd();
	}

	public interface IPsdkBanners
	{
		bool Show();
	}

	public interface IPsdkNativeCampaign
	{
		bool ShowLocation(string location, RectTransform videoRect, Camera guiCamera);
		void HideLocation(string location);
	}

	internal class PsdkLocationManager : IPsdkLocationManagerService
	{
		public long ReportLocation(string location) { return 0L; }
		public bool IsLocationReady(string location) { return !PsdkUtils.IsOffline(); }

		public long Show(string location)
		{
			if (!IsLocationReady(location))
			{
				return 0L;
			}
			PsdkUtils.Print("location show " + location);
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() =>
			{
				eventSystem.RaiseShown(location);
				eventSystem.RaisePauseGameMusic(true);
				eventSystem.Later(() =>
				{
					eventSystem.RaiseClosed(location);
					eventSystem.RaisePauseGameMusic(false);
				});
			});
			return 0L;
		}
	}

	internal class PsdkRewardedAds : IPsdkRewardedAds
	{
		public bool IsAdReady() { return !PsdkUtils.IsOffline(); }

		public bool ShowAd()
		{
			if (!IsAdReady())
			{
				return false;
			}
			PsdkUtils.Print("rewarded show");
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.RaisePauseGameMusic(true);
			eventSystem.Later(() =>
			{
				eventSystem.RaisePauseGameMusic(false);
				eventSystem.RaiseRewardedAdClosed(true);
			});
			return true;
		}
	}

	internal class PsdkBanners : IPsdkBanners
	{
		public bool Show()
		{
			PsdkUtils.Print("banner show");
			return true;
		}
	}

	internal class PsdkNativeCampaign : IPsdkNativeCampaign
	{
		public bool ShowLocation(string location, RectTransform videoRect, Camera guiCamera)
		{
			if (PsdkUtils.IsOffline())
			{
				return false;
			}
			PsdkUtils.Print("nativeCampaign show " + location);
			return true;
		}

		public void HideLocation(string location) { PsdkUtils.Print("nativeCampaign hide " + location); }
	}
}
