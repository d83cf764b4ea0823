using System;
using UnityEngine;

/// <summary>
/// Static hub that forwards impression and watch notifications carrying an RvInfo to any
/// subscribers, doing nothing when none are attached.
/// </summary>
public static class RvEventDispatcher
{
	public static event Action<RvInfo> OnRvImpression;
	public static event Action<RvInfo> OnRvWatch;

	public static void NotifyRvImpression(RvInfo rvInfo)
	{
		if (OnRvImpression != null)
		{
			OnRvImpression(rvInfo);
		}
	}

	public static void NotifyRvWatch(RvInfo rvInfo)
	{
		if (OnRvWatch != null)
		{
			OnRvWatch(rvInfo);
		}
	}
}
