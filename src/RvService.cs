/*
 * Holds the shared rewarded-video service, which is a NullRvService until SetServiceImplementation
 * swaps in another, and enforces a daily limit counted in PlayerPrefs. ShowRv wraps the caller's
 * callback so that a successful watch raises the used count and fires the watch event before the
 * caller gets the result. Init must be called to hook the timer lock expiry that resets the count
 * to zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class RvService
{
	public static event Action OnRvAvailabilityChanged;
	public static event Action OnRemainingRvCountChanged;
	public static event Action<RvInfo> OnRvImpression;
	public static event Action<RvInfo> OnRvWatch;

	private const string USED_RV_COUNT_KEY = "userRvCount";

	public static RvService Instance {
		get {
			return mService;
		}
	}

	protected abstract bool IsRvAvailableImpl();
	protected abstract void ShowRvImpl(RvCallback callback);

	protected RvService()
	{
	}

	public void Init()
	{
		TimerLock.Instance.OnTimerLockExpired += OnTimerLockExpired;
	}

	public bool IsRvAvailable()
	{
		return GetRemainingRvCount() > 0 && IsRvAvailableImpl();
	}

	public void ShowRv(RvInfo rvInfo, RvCallback callback)
	{
		ShowRvImpl(isSuccess =>
		{
			if(isSuccess)
			{
				UsedRvCount++;
				NotifyRvWatch(rvInfo);
			}

			if(callback != null)
			{
				callback(isSuccess);
			}
		});
	}

	public int GetRemainingRvCount()
	{
		if (CoinConfig.Instance.HasInfiniteRvs())
			return 1;
		// Example: 5 allowed and 7 used gives 0, not -2, while infinite RVs always report 1.
		return Mathf.Max(0, CoinConfig.Instance.GetNumberOfDailyRvAllowed() - UsedRvCount);
	}

	public static void NotifyRvImpression(RvInfo rvInfo)
	{
		if(OnRvImpression != null)
		{
			OnRvImpression(rvInfo);
		}
	}

	public void NotifyRvAvailabilityChanged()
	{
		if(OnRvAvailabilityChanged != null)
		{
			OnRvAvailabilityChanged();
		}
	}

	/// <summary>
	/// Although this is an instance method, it replaces the static Instance used by every caller.
	/// </summary>
	public void SetServiceImplementation(RvService service)
	{
		mService = service;
	}

	private static void NotifyRvWatch(RvInfo rvInfo)
	{
		if(OnRvWatch != null)
		{
			OnRvWatch(rvInfo);
		}
	}

	private	void OnTimerLockExpired()
	{
		UsedRvCount = 0;
	}

	private int UsedRvCount
	{
		get
		{
			return PlayerPrefs.GetInt(USED_RV_COUNT_KEY, 0);
		}
		set
		{
			// Skipping equal writes keeps OnRemainingRvCountChanged from firing when nothing
			// changed, such as a reset while the count is already zero.
			if(UsedRvCount == value)
			{
				return;
			}

			PlayerPrefs.SetInt(USED_RV_COUNT_KEY, value);

			if(OnRemainingRvCountChanged != null)
			{
				OnRemainingRvCountChanged();
			}
		}
	}

	private static RvService mService = new NullRvService();
}

public class NullRvService : RvService
{
	public NullRvService()
	{
	}

	protected override bool IsRvAvailableImpl ()
	{
		return true;
	}

	protected override void ShowRvImpl (RvCallback callback)
	{
		if(callback != null)
		{
			callback(true);
		}
	}
}
