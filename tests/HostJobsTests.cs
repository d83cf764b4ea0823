using Xunit;

/// <summary>
/// What a phone does around the game: a touch on an open popup, a click on what shows, the app going to the background and back.
/// </summary>
public class HostJobsTests
{
	// With the exit confirmation open on the title, a tap lands on the popup: the game under it does not start a level.
	[Fact]
	public void TapOnAnOpenPopupDoesNotReachTheGame()
	{
		string output = TestScene.Start() + TestScene.Run("wait 2", "back", "tap", "wait 1", "screen");
		Assert.Contains("state: Title\npopups: ExitConfirmation\n", output);
		Assert.DoesNotContain("missionStarted", output);
		TestScene.AssertNoException(output);
	}

	// A click reaches only what a finger can press: nothing under an open popup (the title's level select under the store), no hidden button (the statistics of a level with no figures, level 10).
	[Fact]
	public void ClickPressesOnlyAShowingButton()
	{
		string output = TestScene.Start() + TestScene.Run("wait 1.1", "click CoinsIndicator.OnCoinsButtonClicked", "click TitleScreen.OnLevelSelectButtonClick", "screen");
		Assert.Contains("refused: TitleScreen.OnLevelSelectButtonClick", output);
		Assert.Contains("state: Title\npopups: Store\n", output);

		output += GameplayJobsTests.StartAt(9) + GameplayJobsTests.Play() + GameplayJobsTests.DieEarly() + TestScene.Run("click PostGameRunScreen.OnStatisticsButtonClicked");
		Assert.Contains("refused: PostGameRunScreen.OnStatisticsButtonClicked", output);
		Assert.Equal("LevelFailed", GameplayJobsTests.Screen("state"));
		Assert.Equal("", GameplayJobsTests.Screen("popups"));
		TestScene.AssertNoException(output);
	}

	// Back from the background, the game tells the SDK it is ready again: banner and session-start location again.
	[Fact]
	public void ResumeReadiesTheSdkAgain()
	{
		string output = TestScene.Start() + TestScene.Run("wait 2");
		string resumed = TestScene.Run("pause", "resume", "wait 0.1");
		Assert.Contains("[psdk] appIsReady\n", resumed);
		Assert.Contains("[psdk] banner show\n", resumed);
		Assert.Contains("[psdk] location show sessionStart\n", resumed);
		TestScene.AssertNoException(output + resumed);
	}
}
