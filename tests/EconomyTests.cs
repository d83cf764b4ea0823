using System;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	internal static string Prefs(string key, string value)
	{
		string prefs = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.SetString(key, value);
		return prefs;
	}

	// With enough coins the skip offered after three deaths spends them at once (no store): the level advances, and the saved balance of 0 is kept by a restart, not replaced by the 5 starting coins.
	[Fact]
	public void SkipWithEnoughCoinsSpendsThemAndAZeroBalanceIsKept()
	{
		string prefs = TestScene.NewPrefsFile();
		string output = GameplayJobsTests.StartAt(1, 25, prefs) + GameplayJobsTests.DieThreeTimes();
		output += TestScene.Run("click SkipLevelPopup.OnSkipLevelButtonClicked", "wait 0.1");
		Assert.Equal("", GameplayJobsTests.Screen("popups"));
		Assert.Equal(0, CoinManager.Instance.TotalCoins);
		Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));

		output += TestScene.Start(true, prefs);
		Assert.Equal(0, CoinManager.Instance.TotalCoins);
		TestScene.AssertNoException(output);
	}

	// In the store five rewarded videos a day pay 25 coins each, the sixth is refused; the lock holds across a restart until its saved time stamp is 24 h old.
	[Fact]
	public void RewardedVideosLockAfterTheDailyLimitUntilTheTimerExpires()
	{
		string prefs = TestScene.NewPrefsFile();
		TestScene.Start(true, prefs);
		TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked");
		for (int i = 0; i < 6; i++)
		{
			TestScene.Run("click StorePopup.OnRvButtonClicked", "wait 0.1");
		}
		Assert.Equal(5 + 5 * 25, CoinManager.Instance.TotalCoins);
		Assert.False(RvService.Instance.IsRvAvailable());

		TestScene.Start(true, prefs);
		TestScene.Run("wait 1.1");
		Assert.Equal(0, RvService.Instance.GetRemainingRvCount());
		Assert.True(TimerLock.Instance.GetRemainingTimeUntilUnlock() > TimeSpan.FromHours(23));

		PlayerPrefs.SetString("lockTimeStamp", DateTime.Now.AddHours(-24).AddSeconds(-1).ToString());
		TestScene.Start(true, prefs);
		TestScene.Run("wait 1.1");
		Assert.Equal(5, RvService.Instance.GetRemainingRvCount());
		Assert.True(TimerLock.Instance.GetRemainingTimeUntilUnlock() > TimeSpan.FromHours(23.9));
	}

	// An active mission stays active until its saved end time, and is cleared once that time has passed.
	[Fact]
	public void ActiveMissionExpiresAfterItsTime()
	{
		string prefs = Prefs("timeWhenMissionEnds", DateTime.Now.AddHours(1).ToString());
		PlayerPrefs.SetString("activeMissionId", "HarmlessSpree");
		TestScene.Start(true, prefs);
		TestScene.Run("wait 1.5");
		Assert.True(MissionState.Instance.HasActiveMission());
		Assert.InRange(MissionState.Instance.RemainingTime, TimeSpan.FromMinutes(58), TimeSpan.FromMinutes(60));

		prefs = Prefs("timeWhenMissionEnds", DateTime.Now.AddMinutes(-1).ToString());
		PlayerPrefs.SetString("activeMissionId", "HarmlessSpree");
		TestScene.Start(true, prefs);
		Assert.False(MissionState.Instance.HasActiveMission());
		Assert.Equal("", PlayerPrefs.GetString("activeMissionId"));
	}

	// Statuses only move forward (announce only from ready); the first announcement activates an 18 h mission, the prize ends it; a new mission waits out the 6 h cooldown.
	[Fact]
	public void MissionStatusMovesForwardAndActivationWaitsForTheCooldown()
	{
		MissionId id = MissionId.HarmlessSpree;
		TestScene.Start(true, TestScene.NewPrefsFile());
		MissionState missions = MissionState.Instance;
		missions.MarkMissionAnnounced(id);
		Assert.Equal(MissionStatus.Unannounced, missions.GetMissionStatus(id));
		missions.MarkMissionReadyForAnnouncement(id);
		Assert.Equal(MissionStatus.ReadyToAnnounce, missions.GetMissionStatus(id));
		Assert.True(missions.HasActiveMission());
		Assert.InRange(missions.RemainingTime, TimeSpan.FromHours(17.9), TimeSpan.FromHours(18));
		missions.MarkMissionAnnounced(id);
		missions.MarkMissionReadyForAnnouncement(id);
		Assert.Equal(MissionStatus.Announced, missions.GetMissionStatus(id));
		missions.MarkMissionUnlocked(id);
		missions.MarkMissionReadyToUnlock(id);
		Assert.Equal(MissionStatus.Unlocked, missions.GetMissionStatus(id));
		missions.MarkPriceAwarded(id);
		Assert.False(missions.HasActiveMission());

		TestScene.Start(true, Prefs("timeWhenMissionEnds", DateTime.Now.AddHours(-5).ToString()));
		MissionState.Instance.MarkMissionReadyForAnnouncement(id);
		Assert.False(MissionState.Instance.HasActiveMission());

		TestScene.Start(true, Prefs("timeWhenMissionEnds", DateTime.Now.AddHours(-7).ToString()));
		MissionState.Instance.MarkMissionReadyToUnlock(id);
		Assert.Equal(MissionStatus.ReadyToUnlock, MissionState.Instance.GetMissionStatus(id));
		Assert.True(MissionState.Instance.HasActiveMission());
	}
}
