using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests
{
	/// <summary>Starts on the title and opens the menu from the HUD.</summary>
	private static string OpenMenu()
	{
		return TestScene.Start() + TestScene.Run("wait 1.1", "click HudView.OnMenuButtonClicked");
	}

	// Switching the menu's sound, music and vibration toggles off saves each in PlayerPrefs and mutes the audio sources.
	[Fact]
	public void SettingsTogglesAreSavedAndApplied()
	{
		string output = OpenMenu() + TestScene.Run("click MenuPopup.mSoundToggle false", "click MenuPopup.mMusicToggle false", "click MenuPopup.mVibrationToggle false");
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("vibration", 1));
		Assert.Equal(0f, TestScene.Field<AudioSource>(AudioPlayer.Instance, "mSoundSource").volume);
		Assert.Equal(0f, TestScene.Field<AudioSource>(AudioPlayer.Instance, "mMusicSource").volume);
		TestScene.AssertNoException(output);
	}

	// Credits opens the credits popup over the menu, listing its name/role rows; close returns to the menu.
	[Fact]
	public void CreditsOpenOverTheMenu()
	{
		string output = OpenMenu() + TestScene.Run("click MenuPopup.OnCreditsClicked", "screen");
		Assert.Contains("popups: Menu > Credits", output);
		Assert.Contains("LeftText: Riley Stanhope", output);
		Assert.Contains("RightText: CEO", output);
		output += TestScene.Run("click CreditsPopup.OnCloseButtonClicked", "screen");
		Assert.Contains("popups: Menu\n", output);
		TestScene.AssertNoException(output);
	}

	// The menu's privacy-settings button opens the consent settings.
	[Fact]
	public void PrivacySettingsOpenTheConsentSettings()
	{
		string output = OpenMenu() + TestScene.Run("click MenuPopup.OnPrivacySettingsButtonClicked");
		Assert.Contains("[psdk] consent showPrivacySettings", output);
		TestScene.AssertNoException(output);
	}

	// Sign-in authenticates and swaps the login button for the logout one; sign-out swaps them back.
	[Fact]
	public void SignInAndOutSwapTheButtons()
	{
		string output = OpenMenu();
		MenuPopup menu = SceneBuilder.Get<MenuPopup>();
		GameObject login = TestScene.Field<Button>(menu, "mGpgsLoginButton").gameObject, logout = TestScene.Field<Button>(menu, "mGpgsLogoutButton").gameObject;
		Assert.True(login.activeSelf && !logout.activeSelf);

		output += TestScene.Run("click MenuPopup.OnGpgsLoginButtonClicked", "wait 0.1");
		Assert.Contains("[psdk] social authenticate", output);
		Assert.True(GpgsLoginService.Instance.IsLoggedIn());
		Assert.True(!login.activeSelf && logout.activeSelf);

		output += TestScene.Run("click MenuPopup.OnGpgsLogoutButtonClicked");
		Assert.Contains("[psdk] social signOut", output);
		Assert.False(GpgsLoginService.Instance.IsLoggedIn());
		Assert.True(login.activeSelf && !logout.activeSelf);
		TestScene.AssertNoException(output);
	}

	// Achievements from the menu are shown by the SDK, no popup opened.
	[Fact]
	public void AchievementsAreShown()
	{
		string output = OpenMenu() + TestScene.Run("click MenuPopup.OnAchievementsClicked", "screen");
		Assert.Contains("[psdk] achievements show", output);
		Assert.Contains("popups: Menu\n", output);
		TestScene.AssertNoException(output);
	}

	// Rate-us from the menu shows the store rating and marks the rating given, so the auto prompt is not offered again.
	[Fact]
	public void RateUsMarksTheRatingGiven()
	{
		string output = OpenMenu() + TestScene.Run("click MenuPopup.OnRateUsClicked");
		Assert.Contains("[psdk] rateUs show False", output);
		Assert.Equal(1, PlayerPrefs.GetInt("wasRateGiven"));
		TestScene.AssertNoException(output);
	}

	// The tutorial button opens the tutorial pages; each page's demo runner moves around its circle; a swipe left turns to the next page, not past the last, a swipe right to the one before.
	[Fact]
	public void TutorialPagesRun()
	{
		string output = OpenMenu() + TestScene.Run("click MenuPopup.OnTutorialButtonClicked", "screen");
		Assert.Contains("popups: Menu > Tutorial", output);
		Transform[] runners = SceneBuilder.FindAll(typeof(TutorialController))
			.Select(c => TestScene.Field<Transform>(c.GetComponent<Factory>(), "mParentNode")).Select(n => Enumerable.Range(0, n.childCount).Select(n.GetChild).First(t => t.name.StartsWith("Player"))).ToArray();
		Vector3[] before = runners.Select(r => r.position).ToArray();
		output += TestScene.Run("wait 0.5");
		Assert.Equal(3, runners.Length);
		Assert.All(runners, r => Assert.NotEqual(before[System.Array.IndexOf(runners, r)], r.position));
		Assert.Contains("page: 1/3\n", output);
		string swiped = TestScene.Run("swipe left", "swipe left", "swipe left", "screen");
		Assert.Contains("page: 3/3\n", swiped);
		output += swiped;
		swiped = TestScene.Run("swipe right", "screen");
		Assert.Contains("page: 2/3\n", swiped);
		output += swiped;
		TestScene.AssertNoException(output);
	}
}
