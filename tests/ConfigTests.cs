using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConfigTests
{
	private static MissionConfig NewMissionConfig()
	{
		MissionConfig config = new MissionConfig();
		config.SetAbOptions(JsonUtility.FromJson<MissionOptions>(FileService.ReadFile("mission_settings")));
		return config;
	}

	// With no stored group the default option is used; a stored group selects its own option.
	[Fact]
	public void StoredGroupSelectsItsOptionElseTheDefault()
	{
		PlayerPrefs.FilePath = TestScene.NewPrefsFile();
		Assert.True(NewMissionConfig().IsEnabled());

		PlayerPrefs.SetString("missionGroupKey", "B");
		Assert.False(NewMissionConfig().IsEnabled());
	}

	// A config stores every choice (read back on the next start); the mission group is stored only once and later choices are ignored.
	[Fact]
	public void ChoicesArePersistedButTheMissionGroupOnlyOnce()
	{
		PlayerPrefs.FilePath = TestScene.NewPrefsFile();
		MissionConfig mission = NewMissionConfig();
		mission.UseOptionId("B", "variantB");
		mission.UseDefaultOption("default");

		Assert.False(mission.IsEnabled());
		Assert.Equal("variantB", mission.GetVariantName());
		Assert.Equal("B", PlayerPrefs.GetString("missionGroupKey"));
		Assert.Equal("variantB", PlayerPrefs.GetString("missionVariantKey"));

		CoinOptions options = new CoinOptions
		{
			defaultOption = "A",
			options = new[] { new CoinOption { optionId = "A", dailyRvAllowed = 5 }, new CoinOption { optionId = "B", dailyRvAllowed = -1 } }
		};
		CoinConfig coins = new CoinConfig();
		coins.SetAbOptions(options);
		coins.UseDefaultOption("first");
		Assert.Equal(5, coins.GetNumberOfDailyRvAllowed());
		Assert.False(coins.HasInfiniteRvs());
		coins.UseOptionId("B", "second");
		Assert.True(coins.HasInfiniteRvs());

		CoinConfig restarted = new CoinConfig();
		restarted.SetAbOptions(options);
		Assert.True(restarted.HasInfiniteRvs());
		Assert.Equal("second", restarted.GetVariantName());
	}

	// The revive threshold is the option's percentage, 0.1 lower on the difficult level, never below 0.
	[Fact]
	public void ReviveThresholdIsLowerOnTheDifficultLevelAndNeverNegative()
	{
		try
		{
			ReviveConfig.Instance.SetAbOptions(JsonUtility.FromJson<ReviveOptions>(FileService.ReadFile("revive_settings")));
			Assert.Equal(0.4f, ReviveConfig.GetMinimumReviveScoreForLevel(1), 5);
			Assert.Equal(0.3f, ReviveConfig.GetMinimumReviveScoreForLevel(4), 5);

			ReviveConfig.Instance.SetAbOptions(new ReviveOptions { defaultOption = "A", options = new[] { new ReviveOption { optionId = "A", minimumScoreForRevive = 5 } } });
			Assert.Equal(0.05f, ReviveConfig.GetMinimumReviveScoreForLevel(1), 5);
			Assert.Equal(0f, ReviveConfig.GetMinimumReviveScoreForLevel(4));
		}
		finally
		{
			ReviveConfig.Instance.SetAbOptions(JsonUtility.FromJson<ReviveOptions>(FileService.ReadFile("revive_settings")));
		}
	}

	// Revives cost 10, 25, 50 (then stay at 50); the fourth is refused as NoRevivesLeft; a low score reads NotOffered first; a used-up daily RV reads RvNotAvailable.
	[Fact]
	public void ReviveCostsGrowUntilNoRevivesLeft()
	{
		TestScene.Start();
		Scene scene = TestScene.Scene;
		scene.GetObject<LevelProgress>().AddSpan(0f, Mathf.PI);
		ReviveState revive = ReviveState.Instance;
		List<ReviveStatus> statuses = new List<ReviveStatus>();
		Action<ReviveStatus> record = statuses.Add;
		ReviveEventDispatcher.OnRevivePointReached += record;
		try
		{
			revive.Reset();
			Assert.Equal(0, revive.RequiredCoins);
			foreach (int cost in new[] { 10, 25, 50, 50 })
			{
				revive.RequestRevive();
				Assert.Equal(cost, revive.RequiredCoins);
				revive.NotifyRevivePointReached(0.4f);
			}
			Assert.False(revive.CanRevive(0.4f));
			revive.NotifyRevivePointReached(0.6f);

			revive.Reset();
			revive.RequestRevive();
			Assert.True(revive.CanRevive(0.5f));
			Assert.False(revive.CanRevive(0.6f));
			PlayerPrefs.SetInt("userRvCount", 5);
			revive.NotifyRevivePointReached(0.4f);
		}
		finally
		{
			ReviveEventDispatcher.OnRevivePointReached -= record;
		}

		Assert.Equal(new[] { ReviveStatus.Offered, ReviveStatus.Offered, ReviveStatus.Offered, ReviveStatus.NoRevivesLeft, ReviveStatus.NotOffered, ReviveStatus.RvNotAvailable }, statuses);
	}
}
