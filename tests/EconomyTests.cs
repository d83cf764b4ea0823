using System;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	private static string Prefs(string key, string value)
	{
		string prefs = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.SetString(key, value);
		return prefs;
	}

	// The balance floors at 0 when a caller spends more than it has (the skip does not check), is saved, and a saved 0 is not replaced by the 5 starting coins.
	[Fact]
	public void CoinBalanceNeverGoesBelowZero()
	{
		string prefs = TestScene.NewPrefsFile();
		TestScene.Start(true, prefs);
		Assert.Equal(5, CoinManager.Instance.TotalCoins);
		Assert.True(CoinManager.Instance.CanAfford(5));
		Assert.False(CoinManager.Instance.CanAfford(6));
		Assert.False(SkipLevelController.Instance.CanSkip());

		SkipLevelController.Instance.SkipLevel();
		Assert.Equal(0, CoinManager.Instance.TotalCoins);
		Assert.Equal(0, PlayerPrefs.GetInt("totalCoins", -1));

		TestScene.Start(true, prefs);
		Assert.Equal(0, CoinManager.Instance.TotalCoins);
	}

	// Five rewarded videos a day pay 25 coins each, the sixth is refused; the lock holds across a restart until its saved time stamp is 24 h old.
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

	// Best level 16 (level 17 reached) unlocks PotusStick at start-up, saved as unlocked, pending and unseen; best level 15 does not.
	[Fact]
	public void SkinUnlocksAtItsLevelThresholdAndNotBefore()
	{
		string below = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = below;
		PlayerPrefs.SetInt("bestLevel", 15);
		TestScene.Start(true, below);
		Assert.False(SkinState.IsSkinUnlocked(Skin.PotusStick));
		Assert.False(SkinState.HasUnseenSkins);

		string reached = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = reached;
		PlayerPrefs.SetInt("bestLevel", 16);
		TestScene.Start(true, reached);
		Assert.True(SkinState.IsSkinUnlocked(Skin.PotusStick));
		Assert.Equal(Skin.PotusStick, SkinState.PendingSkin);
		Assert.True(SkinState.HasUnseenSkins);
		Assert.Contains("PotusStick", PlayerPrefs.GetString("unlockedSkins"));
	}

	// A death in play counts in the total and on its level, unlocks the skins whose thresholds it reaches (25 deaths, 5 on one level), and the total is kept across a restart.
	[Fact]
	public void DeathsAreCountedKeptAndUnlockSkinsAtTheirThresholds()
	{
		string prefs = Prefs("statistics", "{\"totalDeathCount\":24,\"deathsByLevel\":[0,4]}");
		PlayerPrefs.SetInt("currentLevel", 1);
		PlayerPrefs.SetInt("bestLevel", 1);
		TestScene.Start(true, prefs);
		Assert.False(SkinState.IsSkinUnlocked(Skin.Scream));
		Assert.False(SkinState.IsSkinUnlocked(Skin.SkeletMan));

		TestScene.Run("tap", "wait 3");
		Assert.Equal(25, Statistics.Instance.TotalDeathCount);
		Assert.True(SkinState.IsSkinUnlocked(Skin.Scream));
		Assert.True(SkinState.IsSkinUnlocked(Skin.SkeletMan));

		TestScene.Start(true, prefs);
		Assert.Equal(25, Statistics.Instance.TotalDeathCount);
	}

	// Playing the day after the last play extends the streak (3 days unlocks Lucifer, not the 2-day Unicorn) and clears today's levels; the same day keeps it; a gap of days restarts it at 1.
	[Fact]
	public void DayStreakGrowsOnTheNextDayAndRestartsAfterAGap()
	{
		string prefs = Prefs("statistics", "{\"daysPlayedInARow\":2,\"lastDatePlayed\":\"" + DateTime.Now.AddDays(-1) + "\",\"levelsPassedToday\":[3,4]}");
		TestScene.Start(true, prefs);
		Assert.Equal(3, Statistics.Instance.DaysPlayedInARow);
		Assert.Equal(0, Statistics.Instance.LevelsPassedToday);
		Assert.True(SkinState.IsSkinUnlocked(Skin.Lucifer));
		Assert.False(SkinState.IsSkinUnlocked(Skin.Unicorn));

		TestScene.Start(true, prefs);
		Assert.Equal(3, Statistics.Instance.DaysPlayedInARow);

		TestScene.Start(true, Prefs("statistics", "{\"daysPlayedInARow\":5,\"lastDatePlayed\":\"" + DateTime.Now.AddDays(-3) + "\"}"));
		Assert.Equal(1, Statistics.Instance.DaysPlayedInARow);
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
