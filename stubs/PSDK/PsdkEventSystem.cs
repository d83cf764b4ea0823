// Stand-in for the game's SDK (PSDK), written from the game's calls: the event system the game
// subscribes to. Events the stand-in answers with are raised from a later frame, as a service that
// works in the background would, through coroutines on the event system's own GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	public enum AppLifeCycleResumeState
	{
		Resume
	}

	/// <summary>
	/// Lazily created singleton behaviour on its own GameObject.
	/// </summary>
	public class PsdkSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T smInstance;

		public static T Instance
		{
			get
			{
				if (smInstance == null)
				{
					smInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return smInstance;
			}
		}

		/// <summary>
		/// The next use creates a fresh object, without the handlers of the one before.
		/// </summary>
		internal static void Renew() { smInstance = null; }
	}

	public class PsdkEventSystem : PsdkSingleton<PsdkEventSystem>
	{
		public event Action onPsdkReady;
		public event Action<AppLifeCycleResumeState> onResumeEvent;
		public event Action<bool> pauseGameMusicEvent;
		public event Action<string, long> onLocationLoadedEvent;
		public event Action<string, long> onShownEvent;
		public event Action<string, long> onClosedEvent;
		public event Action<string, Dictionary<string, object>> OnRequestEngagementCompleteEvent;
		public event Action onConfigurationLoaded;
		public event Action onRewardedAdIsReadyEvent;
		public event Action onRewardedAdIsNotReadyEvent;
		public event Action<bool> onRewardedAdDidClosedWithResultEvent;
		public event Action<bool> onSocialAuthenticate;
		public event Action<PurchaseIAPResult> onBillingPurchased;
		public event Action<bool> onBillingPurchaseRestored;

		/// <summary>
		/// Runs the action in the next frame.
		/// </summary>
		internal void Later(Action action) { StartCoroutine(NextFrame(action)); }

		private IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}

		internal void RaiseReady() { onPsdkReady?.Invoke(); }
		internal void RaiseRewardedAdReady() { onRewardedAdIsReadyEvent?.Invoke(); }
		internal void RaiseConfigurationLoaded() { onConfigurationLoaded?.Invoke(); }
		internal void RaisePauseGameMusic(bool isMute) { pauseGameMusicEvent?.Invoke(isMute); }
		internal void RaiseShown(string location) { onShownEvent?.Invoke(location, 0L); }
		internal void RaiseClosed(string location) { onClosedEvent?.Invoke(location, 0L); }
		internal void RaiseEngagementComplete(string decisionPoint, Dictionary<string, object> response) { OnRequestEngagementCompleteEvent?.Invoke(decisionPoint, response); }
		internal void RaiseRewardedAdClosed(bool isSuccess) { onRewardedAdDidClosedWithResultEvent?.Invoke(isSuccess); }
		internal void RaiseSocialAuthenticate(bool isSuccess) { onSocialAuthenticate?.Invoke(isSuccess); }
		internal void RaiseBillingPurchased(PurchaseIAPResult result) { onBillingPurchased?.Invoke(result); }
		internal void RaiseBillingPurchaseRestored(bool isSuccess) { onBillingPurchaseRestored?.Invoke(isSuccess); }

		/// <summary>
		/// For the host: the app came back from the background, as the SDK reports it.
		/// </summary>
		public void RaiseResume() { onResumeEvent?.Invoke(AppLifeCycleResumeState.Resume); }
	}
}
