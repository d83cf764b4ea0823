using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test per gameplay job, driving the real scene with taps and button clicks. Levels are 0-based
/// in PlayerPrefs: currentLevel 1 is level 2 (layout P, whose timings the helpers below follow).
/// </summary>
public class GameplayJobsTests
{
	/// <summary>Starts the scene with currentLevel = bestLevel = level and the given coins.</summary>
	internal static string StartAt(int level, int coins = 5, string prefs = null)
	{
		PlayerPrefs.FilePath = prefs ?? TestScene.NewPrefsFile();
		PlayerPrefs.SetInt("currentLevel", level);
		PlayerPrefs.SetInt("bestLevel", level);
		PlayerPrefs.SetInt("totalCoins", coins);
		return TestScene.Start(true, PlayerPrefs.FilePath);
	}

	/// <summary>Taps the title screen to play the current level.</summary>
	internal static string Play()
	{
		return TestScene.Run("wait 1", "tap");
	}

	/// <summary>Layout P: jumps both triangles and runs until the level is complete.</summary>
	internal static string Win()
	{
		return TestScene.Run("wait 1.38", "hold 0.3", "wait 2.58", "hold 0.3", "wait 10");
	}

	/// <summary>Layout P, no jump: dies at the first triangle at 24% fill (no revive offered).</summary>
	internal static string DieEarly()
	{
		return TestScene.Run("wait 3");
	}

	/// <summary>Layout P: jumps the first triangle, dies at the second at 55% fill (revive offered).</summary>
	internal static string DieLate()
	{
		return TestScene.Run("wait 1.38", "hold 0.3", "wait 5");
	}

	/// <summary>Layout P: three early deaths at the best level, the first two left with back; the third offers the skip.</summary>
	internal static string DieThreeTimes()
	{
		string output = "";
		for (int death = 0; death < 3; death++)
		{
			output += Play() + DieEarly();
			output += death < 2 ? TestScene.Run("back", "wait 0.1") : "";
		}
		return output;
	}

	/// <summary>A line of the `screen` output ("state" or "popups"): e.g. "Title > LevelSelection".</summary>
	internal static string Screen(string field)
	{
		string line = TestScene.Run("screen").Split('\n').First(l => l.StartsWith(field + ":"));
		return line.Substring(field.Length + 1).Trim();
	}

	private static float Fill()
	{
		return TestScene.Scene.GetObject<LevelProgress>().TotalFillPercentage;
	}

	/// <summary>The player's grounded flag, and its height above the rim (positions hold the distance from the centre).</summary>
	private static bool PlayerGrounded(out float height)
	{
		Scene scene = TestScene.Scene;
		Entity player = scene.GetComponent<PlayerComponent>().GetOwner(0);
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		height = scene.GetObject<LevelShape>().Radius - positions.mPositions[positions.GetComponentIndex(player).Id].y;
		PhysicsComponent physics = scene.GetComponent<PhysicsComponent>();
		return physics.mIsGrounded[physics.GetComponentIndex(player).Id];
	}

	/// <summary>After a revive's 3-2-1 countdown the run goes on: in game, no popup, the fill grows past the death point.</summary>
	private static string AssertRunContinues()
	{
		float fillAtDeath = Fill();
		string output = TestScene.Run("wait 3.5");
		Assert.Equal("InGame", Screen("state"));
		Assert.Equal("", Screen("popups"));
		Assert.True(PlayerGrounded(out float height));
		output += TestScene.Run("wait 0.2");
		Assert.True(Fill() > fillAtDeath);
		return output;
	}

	// A tap on the title starts the current level: state InGame, the pre-level location and missionStarted for level 1.
	[Fact]
	public void TapOnTitleStartsTheLevel()
	{
		string output = TestScene.Start() + Play() + TestScene.Run("wait 0.1");
		Assert.Equal("InGame", Screen("state"));
		Assert.Contains("[psdk] location show preLevel", output);
		Assert.Contains("[analytics] missionStarted {isTutorial=False, missionID=1,", output);
		Assert.Equal(1, TestScene.Scene.GetComponent<PlayerComponent>().GetComponentCount().Id);
		TestScene.AssertNoException(output);
	}

	// A touch lifts the grounded runner well off the rim; it lands again shortly after.
	[Fact]
	public void TouchMakesTheGroundedRunnerJump()
	{
		string output = StartAt(1) + Play() + TestScene.Run("wait 0.5");
		Assert.True(PlayerGrounded(out float height));
		output += TestScene.Run("hold 0.15");
		Assert.False(PlayerGrounded(out height));
		Assert.True(height > 0.1f);
		output += TestScene.Run("wait 0.6");
		Assert.True(PlayerGrounded(out height));
		TestScene.AssertNoException(output);
	}

	// Filling the circle wins: LevelSuccessful, current and best level advanced and saved, missionCompleted at 100%, the level number as the leaderboard score.
	[Fact]
	public void ClearingALevelAdvancesTheProfile()
	{
		string output = StartAt(1) + Play() + Win();
		Assert.Equal("LevelSuccessful", Screen("state"));
		Assert.Equal(2, ProfileState.CurrentLevel);
		Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("bestLevel"));
		Assert.Contains("[analytics] missionCompleted {isTutorial=False, missionID=2, missionName=MIND THE SPIKES, missionStartedType=new, userScore=100,", output);
		Assert.Contains("[psdk] leaderboard setPlayerScore YOUR_LEADERBOARD_ID 2", output);
		TestScene.AssertNoException(output);
	}

	// Touching a triangle without a jump kills the runner below the revive threshold: no revive offer, LevelFailed, missionFailed.
	[Fact]
	public void DyingBelowTheThresholdFailsTheLevel()
	{
		string output = StartAt(1) + Play() + DieEarly();
		Assert.Equal("LevelFailed", Screen("state"));
		Assert.Equal("", Screen("popups"));
		Assert.Contains("userScore=24,", output);
		Assert.Contains("reviveOffered=notOffered, terminationReason=triangle_1", output);
		Assert.Equal(1, ProfileState.CurrentLevel);
		TestScene.AssertNoException(output);
	}

	// Dying past the threshold offers a revive; paying 10 coins continues the run.
	[Fact]
	public void ReviveWithCoinsContinuesTheRun()
	{
		string output = StartAt(1, 100) + Play() + DieLate();
		Assert.Equal("Revive", Screen("popups"));
		Assert.Contains("reviveOffered=offered, terminationReason=triangle_2", output);
		output += TestScene.Run("click RevivePopup.OnCoinReviveClicked");
		Assert.Equal(90, CoinManager.Instance.TotalCoins);
		Assert.Equal(90, PlayerPrefs.GetInt("totalCoins"));
		output += AssertRunContinues();
		TestScene.AssertNoException(output);
	}

	// A watched rewarded video (ReviveResult.Revive) revives the runner for free.
	[Fact]
	public void ReviveWithAVideoContinuesTheRun()
	{
		string output = StartAt(1) + Play() + DieLate();
		output += TestScene.Run("click RevivePopup.OnReviveButtonClicked");
		Assert.Contains("[analytics] rvWatched {location=revivePopup", output);
		Assert.Equal(1, PlayerPrefs.GetInt("userRvCount"));
		output += AssertRunContinues();
		Assert.Equal(5, CoinManager.Instance.TotalCoins);
		TestScene.AssertNoException(output);
	}

	// Closing the revive offer (its close button shows two seconds after it opens) ends the run: LevelFailed, no coins spent.
	[Fact]
	public void DecliningTheReviveFailsTheLevel()
	{
		string output = StartAt(1, 100) + Play() + DieLate();
		output += TestScene.Run("wait 2", "click RevivePopup.OnCloseButtonClicked");
		Assert.Equal("LevelFailed", Screen("state"));
		Assert.Equal("", Screen("popups"));
		Assert.Equal(100, CoinManager.Instance.TotalCoins);
		Assert.Contains("[psdk] location show fail", output);
		TestScene.AssertNoException(output);
	}

	// The post-game button plays the next level after a win and the same level again after a loss.
	[Fact]
	public void PostGameButtonContinuesOrRetries()
	{
		string output = StartAt(1) + Play() + Win();
		output += TestScene.Run("click PostGameRunScreen.OnStartLevelClicked", "wait 0.5");
		Assert.Equal("InGame", Screen("state"));
		Assert.Contains("[analytics] missionStarted {isTutorial=False, missionID=3,", output);
		output += TestScene.Run("wait 4");
		Assert.Equal("LevelFailed", Screen("state"));
		output += TestScene.Run("click PostGameRunScreen.OnStartLevelClicked", "wait 0.5");
		Assert.Equal("InGame", Screen("state"));
		Assert.Contains("missionID=3, missionName=BLOCK IN THE WAY, missionStartedType=retry,", output);
		TestScene.AssertNoException(output);
	}

	// Back during a run abandons it: missionAbandoned, back on the title with the level unchanged.
	[Fact]
	public void BackDuringARunReturnsToTheTitle()
	{
		string output = StartAt(1) + Play() + TestScene.Run("wait 1", "back", "wait 0.1");
		Assert.Equal("Title", Screen("state"));
		Assert.Contains("[analytics] missionAbandoned {isTutorial=False, missionID=2,", output);
		Assert.Contains("abandonType=backToMainMenu", output);
		Assert.Equal(1, ProfileState.CurrentLevel);
		TestScene.AssertNoException(output);
	}

	// Winning level 139 unlocks Gift (level 140 reached); winning the last level, 140, shows "New Levels Coming Soon!", and a tap then marks the game finished (best level 140) and returns to the title.
	[Fact]
	public void WinningTheLastLevelShowsComingSoon()
	{
		string output = StartAt(138) + Play();
		Assert.False(SkinState.IsSkinUnlocked(Skin.Gift));
		output += Win();
		Assert.True(SkinState.IsSkinUnlocked(Skin.Gift));

		output += StartAt(139) + Play() + Win() + TestScene.Run("click SkinUnlockedPopup.OnCloseButtonClicked", "wait 1");
		Assert.Contains("mText: New Levels Coming Soon!", TestScene.Run("screen"));
		Assert.Equal(139, PlayerPrefs.GetInt("bestLevel"));
		output += TestScene.Run("tap", "wait 1");
		Assert.Equal(140, PlayerPrefs.GetInt("bestLevel"));
		Assert.Equal("Title", Screen("state"));
		TestScene.AssertNoException(output);
	}
}
