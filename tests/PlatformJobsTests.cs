using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformJobsTests
{
	/// <summary>The state and popup stacks as `screen` prints them ("state: … | popups: …").</summary>
	private static string Stacks()
	{
		string[] lines = TestScene.Run("screen").Split('\n');
		return lines[0] + " | " + lines[1];
	}

	/// <summary>The runner's transform in the world (the main scene's player, or the title's demo runner).</summary>
	private static Transform Runner()
	{
		return Enumerable.Range(0, SceneBuilder.World.childCount).Select(SceneBuilder.World.GetChild).First(t => t.name.StartsWith("Player"));
	}

	// Back on the title asks to exit (Yes quits); in level or skin selection it returns to the title; with a popup open it closes it; on the fail screen it goes to the title.
	[Fact]
	public void BackButtonActsByState()
	{
		string output = TestScene.Start() + TestScene.Run("wait 1.1", "back");
		Assert.Equal("state: Title | popups: ExitConfirmation", Stacks());
		output += TestScene.Run("back");
		Assert.Equal("state: Title | popups: ", Stacks());

		foreach (var (open, opened) in new[] { ("TitleScreen.OnLevelSelectButtonClick", "Title > LevelSelection | popups: "),
			("ButtonPanel.OnSkinButtonClicked", "Title > SkinSelection | popups: "), ("HudView.OnMenuButtonClicked", "Title | popups: Menu") })
		{
			output += TestScene.Run("click " + open);
			Assert.Equal("state: " + opened, Stacks());
			output += TestScene.Run("back");
			Assert.Equal("state: Title | popups: ", Stacks());
		}

		output += TestScene.Run("back", "click ExitConfirmationPopup.OnYesButtonClicked");
		Assert.True(Application.QuitRequested);

		output += GameplayJobsTests.StartAt(1) + TestScene.Run("wait 1", "tap", "wait 3");
		Assert.Equal("state: LevelFailed | popups: ", Stacks());
		output += TestScene.Run("back", "wait 0.1");
		Assert.Contains("[psdk] location show backToMainMenu", output);
		Assert.Equal("state: Title | popups: ", Stacks());
		TestScene.AssertNoException(output);
	}

	// Level 1's tutorial freezes the run at "TAP TO JUMP" (the runner stands still) until a tap, then the run goes on.
	[Fact]
	public void InteractiveTutorialWaitsForTheTap()
	{
		string output = TestScene.Start() + TestScene.Run("wait 1", "tap", "wait 2", "screen");
		Assert.Contains("mTutorialLabel: TAP TO JUMP", output);
		Vector3 frozen = Runner().position;
		output += TestScene.Run("wait 1");
		Assert.Equal(frozen, Runner().position);

		output += TestScene.Run("tap", "wait 0.3");
		Assert.NotEqual(frozen, Runner().position);
		Assert.Contains("[analytics] tutorialStep {stepType=mandatory, tutorialName=FTUE, tutorialStepID=1", output);
		Assert.Contains("state: InGame", TestScene.Run("screen"));
		TestScene.AssertNoException(output);
	}

	// On the title the demo runner laps the circle, off the ground (radius 0.5) whenever it passes a spike (±45°), and starts a new lap.
	[Fact]
	public void TitleDemoJumpsTheSpikes()
	{
		string output = TestScene.Start();
		int spikesPassed = 0;
		bool atSpike = false;
		for (int step = 0; step < 200; step++)
		{
			output += TestScene.Run("wait 0.05");
			Vector3 position = Runner().position;
			float angle = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
			bool wasAtSpike = atSpike;
			atSpike = Mathf.Abs(Mathf.Abs(angle) - 45f) < 5f;
			if (atSpike)
			{
				Assert.True(position.magnitude < 0.45f, "on the ground at a spike, angle " + angle);
				spikesPassed += wasAtSpike ? 0 : 1;
			}
		}
		// -45°, +45°, then -45° again on the next lap.
		Assert.Equal(3, spikesPassed);
		Assert.Contains("state: Title", TestScene.Run("screen"));
		TestScene.AssertNoException(output);
	}

	// The post-game screen shows the current level's narrative from the level info, and follows a level picked there.
	[Fact]
	public void PostGameScreenShowsTheLevelNarrative()
	{
		string output = GameplayJobsTests.StartAt(1) + TestScene.Run("wait 1", "tap", "wait 3", "screen");
		Assert.Contains("state: LevelFailed", output);
		Assert.Contains("mLevelNarrative: " + LevelData.Instance.GetNarrativeForLevelIndex(1), output);
		Assert.Contains("mLevelNarrative: MIND THE SPIKES", output);

		output += TestScene.Run("click PostGameRunScreen.OnLevelSelectButtonClick", "click LevelSelector.OnLevelButtonClicked 0", "screen");
		Assert.Contains("mLevelNarrative: LEARN TO JUMP", output);
		TestScene.AssertNoException(output);
	}

	// With the internet gone, sign-in fails (the login button stays) and a death past the revive threshold offers no video (the video button is off, a press on it refused), and the failure screen shows no native campaign.
	[Fact]
	public void OfflineOffersNoSignInAndNoVideoRevive()
	{
		string output = GameplayJobsTests.StartAt(1, 100);
		Application.internetReachability = NetworkReachability.NotReachable;
		output += TestScene.Run("wait 1.1", "click HudView.OnMenuButtonClicked", "click MenuPopup.OnGpgsLoginButtonClicked", "wait 0.1");
		Assert.Contains("[psdk] social authenticate -> failed", output);
		Assert.False(GpgsLoginService.Instance.IsLoggedIn());
		Assert.True(TestScene.Field<Button>(SceneBuilder.Get<MenuPopup>(), "mGpgsLoginButton").gameObject.activeSelf);

		output += TestScene.Run("back") + GameplayJobsTests.Play() + GameplayJobsTests.DieLate();
		Assert.Equal("state: InGame | popups: Revive", Stacks());
		Assert.Contains("reviveOffered=rvNotAvailable", output);
		Assert.False(TestScene.Field<Button>(SceneBuilder.Get<RevivePopup>(), "rvButton").interactable);
		output += TestScene.Run("click RevivePopup.OnReviveButtonClicked");
		Assert.Contains("refused: RevivePopup.OnReviveButtonClicked", output);
		Assert.Equal("state: InGame | popups: Revive", Stacks());
		output += TestScene.Run("wait 5");
		Assert.Equal("state: LevelFailed | popups: ", Stacks());
		Assert.Equal(0, PlayerPrefs.GetInt("userRvCount"));
		Assert.DoesNotContain("nativeCampaign show", output);
		TestScene.AssertNoException(output);
	}

	// A location (more apps) and a rewarded video (the store's; pressed without the click's frame, as the video shows at once) mute the game's audio while they show; their closing unmutes it.
	[Fact]
	public void AdsMuteTheAudioWhileShown()
	{
		string output = TestScene.Start() + TestScene.Run("wait 1.1", "click ButtonPanel.OnMoreAppsButtonClicked");
		AudioSource music = TestScene.Field<AudioSource>(AudioPlayer.Instance, "mMusicSource");
		Assert.Equal(0f, music.volume);
		output += TestScene.Run("wait 0.01");
		Assert.Equal(1f, music.volume);
		Assert.Contains("[psdk] location show moreApps", output);

		output += TestScene.Run("click CoinsIndicator.OnCoinsButtonClicked");
		SceneBuilder.Get<StorePopup>().OnRvButtonClicked();
		Assert.Equal(0f, music.volume);
		output += TestScene.Run("wait 0.01");
		Assert.Equal(1f, music.volume);
		Assert.Equal(30, CoinManager.Instance.TotalCoins);
		TestScene.AssertNoException(output);
	}

	// An interstitial asked for from the callback of one that had no ad (offline, the callback runs at once) shows once the internet is back, and its close reaches its own callback.
	[Fact]
	public void InterstitialAskedFromACallbackReportsItsClose()
	{
		string output = TestScene.Start(online: false) + TestScene.Run("wait 2");
		bool closed = false;
		InterstitialService.Instance.ShowInterstitial("fail", () =>
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			InterstitialService.Instance.ShowInterstitial("preLevel", () => closed = true);
		});
		output += TestScene.Run("wait 0.1");
		Assert.True(closed);
		TestScene.AssertNoException(output);
	}

	// With GAME_ENGAGEMENT_GROUP=B the engagement answer puts a fresh player in group B: saved, logged with the answer's variant, and winning level 7 activates no mission.
	[Fact]
	public void EngagementGroupSettingChoosesTheMissionGroup()
	{
		Environment.SetEnvironmentVariable("GAME_ENGAGEMENT_GROUP", "B");
		try
		{
			string output = GameplayJobsTests.StartAt(6) + GameplayJobsTests.Play() + GameplayJobsTests.Win();
			Assert.Equal("B", PlayerPrefs.GetString("missionGroupKey"));
			Assert.Contains("[analytics] engageResponseStatus {timedOut=0, groupName=variantB}", output);
			Assert.False(MissionState.Instance.HasActiveMission());
			Assert.Equal("state: LevelSuccessful | popups: ", Stacks());
			TestScene.AssertNoException(output);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_ENGAGEMENT_GROUP", null);
		}
	}
}
