using Xunit;

/// <summary>
/// What a phone does around the game: a touch on an open popup, the app going to the background and back.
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
