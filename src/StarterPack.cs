/*
 * Persists the starter pack offer state in PlayerPrefs as the enum's name. The offer turns Active
 * when a regular level with number 10 or more is passed, the state is still Inactive, and neither
 * StarterPack nor NoAds is bought. Activation stores an expiry 48 hours ahead, and a per-second
 * coroutine marks the offer Expired once no time is left; buying the pack expires it too. A
 * notification is allowed once per calendar day, and static caches hold both times after their
 * first read.
 */
using System;
using UnityEngine;

// Monitors when a starter pack offer becomes available.
public class StarterPack : MonoBehaviour
{
	/// <summary>
	/// Raised on every persisted state change, including Active to Expired, not only on activation.
	/// </summary>
	public static Action OnActiveStateChanged = null;

	enum StarterPackState
	{
		Inactive,
		Active,
		Expired
	}
	private static DateTime? smOfferExpiryTime;
	private static DateTime? smLastNotificationTime;

	const string STATE_KEY = "starterPackState";
	const string OFFER_EXPIRY_KEY = "starterPackExpiryTime";
	const string LAST_NOTIFICATION_TIME_KEY = "starterPackLastNotificationTime";
	void Awake()
	{
		StartCoroutine(DetectExpiredOffer());
	}
	public void Init(Scene scene)
	{
		var gameRunController = scene.GetObject<GameRunController>();
		gameRunController.OnLevelSuccessful += OnLevelSuccessful;
		IapService.OnPurchaseComplete += OnPurchaseComplete;
	}
	void OnDestroy()
	{
		IapService.OnPurchaseComplete -= OnPurchaseComplete;
	}

	public static bool ShouldShowNotification()
	{
		return IsActive && !WasNotificationShownToday();
	}

	public static void MarkNotificationShown()
	{
		LastNotificationTime = DateTime.Now;
	}

	/// <summary>
	/// Compares local calendar dates: a notification shown at 23:50 no longer counts as today at
	/// 00:10.
	/// </summary>
	static bool WasNotificationShownToday()
	{
		return LastNotificationTime.Date == DateTime.Now.Date;
	}

	static DateTime LastNotificationTime
	{
		get
		{
			if (!smLastNotificationTime.HasValue)
			{
				DateTime dateTime;
				var isValidDateTimeString = DateTime.TryParse(PlayerPrefs.GetString(LAST_NOTIFICATION_TIME_KEY, string.Empty), out dateTime);
				// A missing or unparsable value yields yesterday, so it never counts as shown
				// today.
				smLastNotificationTime = isValidDateTimeString ? dateTime : DateTime.Now - TimeSpan.FromDays(1);
			}

			return smLastNotificationTime.Value;
		}

		set
		{
			smLastNotificationTime = value;
			PlayerPrefs.SetString(LAST_NOTIFICATION_TIME_KEY, value.ToString());
		}
	}

	public static bool IsActive
	{
		get { return State == StarterPackState.Active; }
	}

	static StarterPackState State
	{
		get
		{
			try
			{
				// An empty or unrecognized string makes Enum.Parse throw, which reads as Inactive.
				return (StarterPackState) Enum.Parse(typeof(StarterPackState), PlayerPrefs.GetString(STATE_KEY, string.Empty));
			}
			catch (Exception)
			{
				return StarterPackState.Inactive;
			}
		}

		set
		{
			// Reading State here reloads the stored value; an unchanged value skips the write and
			// the event.
			if (value == State)
			{
				return;
			}

			PlayerPrefs.SetString(STATE_KEY, value.ToString());

			if (OnActiveStateChanged != null)
			{
				OnActiveStateChanged();
			}
		}
	}

	public static TimeSpan RemainingTime
	{
		get
		{
			// Negative results clamp to zero; an unset expiry reads as DateTime.MinValue and also
			// gives zero.
			var result = OfferExpiryTime - DateTime.Now;

			if (result.CompareTo(TimeSpan.Zero) < 0)
			{
				return TimeSpan.Zero;
			}

			return result;
		}
	}

	static void OnLevelSuccessful(ChallengeType challengeType, int levelIndex)
	{
		if (challengeType != ChallengeType.Regular)
		{
			return;
		}

		if (IapService.Instance.IsPurchased(IapItem.StarterPack) ||
		    IapService.Instance.IsPurchased(IapItem.NoAds))
		{
			return;
		}

		if (State != StarterPackState.Inactive)
		{
			return;
		}

		// levelIndex is zero-based, so index 9 is level 10 and is the first to activate.
		var levelNumber = levelIndex + 1;

		if (levelNumber >= 10)
		{
			Activate();
		}
	}

	static void Activate()
	{
		// The expiry is written before the state, so OnActiveStateChanged listeners already see
		// the new RemainingTime.
		OfferExpiryTime = DateTime.Now + TimeSpan.FromHours(48);
		State = StarterPackState.Active;
	}

	static DateTime OfferExpiryTime
	{
		get
		{
			if (!smOfferExpiryTime.HasValue)
			{
				try
				{
					// A missing key returns an empty string, which DateTime.Parse rejects, leaving
					// MinValue.
					smOfferExpiryTime = DateTime.Parse(PlayerPrefs.GetString(OFFER_EXPIRY_KEY));
				}
				catch (Exception)
				{
					smOfferExpiryTime = DateTime.MinValue;
				}
			}

			return smOfferExpiryTime.Value;
		}

		set
		{
			// Writes to PlayerPrefs only when the value actually changes.
			if (!smOfferExpiryTime.HasValue || smOfferExpiryTime.Value != value)
			{
				smOfferExpiryTime = value;
				PlayerPrefs.SetString(OFFER_EXPIRY_KEY, value.ToString());
			}
		}
	}

	// This coroutine detects when the offer was expired without being tapped.
	static System.Collections.IEnumerator DetectExpiredOffer()
	{
		while (true)
		{
			if (State == StarterPackState.Active && RemainingTime == TimeSpan.Zero)
			{
				State = StarterPackState.Expired;
			}

			yield return new WaitForSeconds(1);
		}
	}

	void OnPurchaseComplete(IapItem item)
	{
		if (item == IapItem.StarterPack)
		{
			// A purchase reuses Expired; no separate bought state exists.
			State = StarterPackState.Expired;
		}
	}
}
