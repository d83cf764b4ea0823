using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test per progression job (level map, skip, missions, statistics), driving the real scene;
/// the shared steps are GameplayJobsTests' helpers.
/// </summary>
public class ProgressionJobsTests
{
	// The level map opens from the title with a cell for each of the 140 levels, four to a row, rows a cell's height apart (a 1000-high view shows 4.5 rows); a locked level is refused, an unlocked one becomes current and is played on the next tap.
	[Fact]
	public void LevelSelectionStartsAnUnlockedLevel()
	{
		string output = GameplayJobsTests.StartAt(3);
		GridLayout layout = TestScene.Field<GridLayout>(SceneBuilder.Get<LevelSelector>(), "mGridLayout");
		((RectTransform)TestScene.Field<ScrollRect>(layout, "mScrollView").transform).sizeDelta = new Vector2(800, 1000);
		output += TestScene.Run("wait 1", "click TitleScreen.OnLevelSelectButtonClick");
		Assert.Equal("Title > LevelSelection", GameplayJobsTests.Screen("state"));
		RectTransform[] cells = TestScene.Field<RectTransform[]>(SceneBuilder.Get<LevelSelector>(), "mButtonCells");
		Assert.Equal(140, cells.Length);
		Assert.Equal(1000f / 4.5f, TestScene.Field<GridLayoutGroup>(layout, "mGrid").cellSize.y, 3);
		Assert.Equal(new Vector2(200, -1000f / 4.5f), cells[5].anchoredPosition);
		output += TestScene.Run("click LevelSelector.OnLevelButtonClicked 4");
		Assert.Equal("Title > LevelSelection", GameplayJobsTests.Screen("state"));
		Assert.Equal(3, ProfileState.CurrentLevel);
		output += TestScene.Run("click LevelSelector.OnLevelButtonClicked 1");
		Assert.Equal("Title", GameplayJobsTests.Screen("state"));
		Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
		output += TestScene.Run("tap", "wait 0.1");
		Assert.Equal("InGame", GameplayJobsTests.Screen("state"));
		Assert.Contains("[analytics] missionStarted {isTutorial=False, missionID=2,", output);
		TestScene.AssertNoException(output);
	}

	// Three early deaths at the best level offer the skip; with too few coins the store opens, and once a video pays 25 coins closing the store skips (coins spent, level advanced).
	[Fact]
	public void SkippingALevelGoesThroughTheStoreWhenShortOfCoins()
	{
		string output = GameplayJobsTests.StartAt(1) + GameplayJobsTests.DieThreeTimes();
		Assert.Equal("SkipLevel", GameplayJobsTests.Screen("popups"));
		output += TestScene.Run("click SkipLevelPopup.OnSkipLevelButtonClicked");
		Assert.Equal("SkipLevel > Store", GameplayJobsTests.Screen("popups"));
		Assert.Equal(1, ProfileState.CurrentLevel);
		output += TestScene.Run("click StorePopup.OnRvButtonClicked", "wait 0.1", "click StorePopup.OnCloseButtonClicked", "wait 0.1");
		Assert.Equal("", GameplayJobsTests.Screen("popups"));
		Assert.Equal(5, CoinManager.Instance.TotalCoins);
		Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("bestLevel"));
		Assert.Contains("missionCompletedType=skip", output);
		TestScene.AssertNoException(output);
	}

	// Finishing level 7 unlocks the Harmless Spree mission on its next row (after row 10: levels 90, 61, 42 and 7); its 4 levels won in a row make the chest claimable, and opening it gives the Astronaut skin.
	[Fact]
	public void MissionUnlocksIsRunAndItsChestClaimed()
	{
		string prefs = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.SetInt("harmlessSpreeMissionIndex", 10);
		string output = GameplayJobsTests.StartAt(6, 5, prefs) + GameplayJobsTests.Play() + GameplayJobsTests.Win();
		Assert.Equal("MissionProgress", GameplayJobsTests.Screen("popups"));
		Assert.Equal(MissionId.HarmlessSpree, MissionState.Instance.ActiveMissionId);
		Assert.Equal(MissionStatus.Unlocked, MissionState.Instance.GetMissionStatus(MissionId.HarmlessSpree));
		for (int step = 0; step < 4; step++)
		{
			output += TestScene.Run("click MissionProgressPopup.OnRunButtonClicked") + GameplayJobsTests.Win();
			Assert.Contains("missionName=" + LevelData.Instance.GetNarrativeForLevelIndex(new[] { 89, 60, 41, 6 }[step]) + ",", output);
			Assert.Equal("Title", GameplayJobsTests.Screen("state"));
			Assert.Equal("MissionProgress", GameplayJobsTests.Screen("popups"));
		}
		Assert.Equal(4, PlayerPrefs.GetInt("harmlessSpreeProgress"));
		Assert.Equal(MissionStatus.PriceAwarded, MissionState.Instance.GetMissionStatus(MissionId.HarmlessSpree));
		Assert.False(MissionState.Instance.HasActiveMission());
		output += TestScene.Run("click MissionProgressPopup.OnOpenChestButtonClicked", "wait 1");
		Assert.True(SkinState.IsSkinUnlocked(Skin.Astronaut));
		Assert.Equal(7, ProfileState.CurrentLevel);
		TestScene.AssertNoException(output);
	}

	// A finished mission whose chest was left unclaimed (the app closed before its popup) is reached from the title's mission indicator, which opens the chest popup.
	[Fact]
	public void UnclaimedMissionChestOpensFromTheIndicator()
	{
		string prefs = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.SetString("missionState", "{\"entries\":[{\"missionId\":\"HarmlessSpree\",\"missionStatus\":" + (int)MissionStatus.ReadyToAwardPrice + "}]}");
		PlayerPrefs.SetString("activeMissionId", "HarmlessSpree");
		PlayerPrefs.SetString("timeWhenMissionEnds", DateTime.Now.AddHours(1).ToString());
		PlayerPrefs.SetInt("harmlessSpreeMissionIndex", 10);
		PlayerPrefs.SetInt("harmlessSpreeProgress", 4);
		string output = GameplayJobsTests.StartAt(6, 5, prefs) + TestScene.Run("wait 1.1", "click MissionIndicator.OnClick");
		Assert.Equal("MissionProgress", GameplayJobsTests.Screen("popups"));
		output += TestScene.Run("click MissionProgressPopup.OnOpenChestButtonClicked", "wait 1");
		Assert.True(SkinState.IsSkinUnlocked(Skin.Astronaut));
		TestScene.AssertNoException(output);
	}

	// The statistics button on the failure screen opens the level's figures (level 2: 91% passed, 2.1 attempts).
	[Fact]
	public void StatisticsButtonShowsTheLevelFigures()
	{
		string output = GameplayJobsTests.StartAt(1) + GameplayJobsTests.Play() + GameplayJobsTests.DieEarly();
		output += TestScene.Run("click PostGameRunScreen.OnStatisticsButtonClicked");
		Assert.Equal("Statistics", GameplayJobsTests.Screen("popups"));
		string screen = TestScene.Run("screen");
		Assert.Contains("91%</color> OF THE PLAYERS PASSED", screen);
		Assert.Contains("<color=#FF669CFF>2.1</color> ATTEMPTS", screen);
		output += TestScene.Run("click StatisticsPopup.OnCloseButtonClicked");
		Assert.Equal("", GameplayJobsTests.Screen("popups"));
		TestScene.AssertNoException(output);
	}

	// Deaths in play count in the total and on their level and unlock the skins at their thresholds (25 deaths, 5 on one level); playing the day after the last play extends the streak (3 days unlocks Lucifer, not the 2-day Unicorn) and clears today's levels; a restart the same day keeps all of it; a gap of days restarts the streak at 1.
	[Fact]
	public void StatisticsUnlockSkinsAndSurviveARestart()
	{
		string prefs = EconomyTests.Prefs("statistics", "{\"totalDeathCount\":24,\"deathsByLevel\":[0,4],\"daysPlayedInARow\":2,\"lastDatePlayed\":\"" + DateTime.Now.AddDays(-1) + "\",\"levelsPassedToday\":[3,4]}");
		string output = GameplayJobsTests.StartAt(1, 5, prefs);
		Assert.Equal(3, Statistics.Instance.DaysPlayedInARow);
		Assert.Equal(0, Statistics.Instance.LevelsPassedToday);
		Assert.True(SkinState.IsSkinUnlocked(Skin.Lucifer));
		Assert.False(SkinState.IsSkinUnlocked(Skin.Unicorn));
		Assert.False(SkinState.IsSkinUnlocked(Skin.Scream));
		Assert.False(SkinState.IsSkinUnlocked(Skin.SkeletMan));

		output += GameplayJobsTests.Play() + GameplayJobsTests.DieEarly();
		Assert.Equal(25, Statistics.Instance.TotalDeathCount);
		Assert.True(SkinState.IsSkinUnlocked(Skin.Scream));
		Assert.True(SkinState.IsSkinUnlocked(Skin.SkeletMan));

		output += TestScene.Start(true, prefs);
		Assert.Equal(25, Statistics.Instance.TotalDeathCount);
		Assert.Equal(3, Statistics.Instance.DaysPlayedInARow);
		Assert.Contains("\"deathsByLevel\":[0,5]", PlayerPrefs.GetString("statistics"));

		output += TestScene.Start(true, EconomyTests.Prefs("statistics", "{\"daysPlayedInARow\":5,\"lastDatePlayed\":\"" + DateTime.Now.AddDays(-3) + "\"}"));
		Assert.Equal(1, Statistics.Instance.DaysPlayedInARow);
		TestScene.AssertNoException(output);
	}
}
