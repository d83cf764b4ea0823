using System;
using System.Linq;
using System.Reflection;
using TabTale.Plugins.PSDK;
using UnityEngine;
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

	// Behaviours destroyed as a scene reload destroys them (all but AppInit, the scene's root, each popup opened once) leave no handler on the events that outlast them: the static ones, the SDK's, the popup manager's, the coins' and the level colours'; nor does a destroyed tutorial page's system.
	[Fact]
	public void DestroyedBehavioursLeaveNoHandlerBehind()
	{
		string output = TestScene.Start() + TestScene.Run("wait 1.1", "click TitleScreen.OnLevelSelectButtonClick", "click LevelSelector.OnCloseButtonClicked",
			"click ButtonPanel.OnSkinButtonClicked", "click SkinSelector.OnCloseButtonClicked");
		foreach (Popup popup in Enum.GetValues(typeof(Popup)))
		{
			PopupManager.Instance.OpenPopup(popup);
			PopupManager.Instance.ClosePopup();
		}
		object[] lasting = { PopupManager.Instance, CoinManager.Instance, PsdkEventSystem.Instance, TestScene.Scene.GetObject<LevelColors>() };
		TutorialSystem rootTutorial = TestScene.Scene.GetSystem<TutorialSystem>();
		foreach (Component behaviour in SceneBuilder.FindAll(typeof(MonoBehaviour)).Where(b => !(b is AppInit)))
		{
			UnityEngine.Object.Destroy(behaviour);
		}
		output += TestScene.Run("wait 0.1");

		object[] handlers = typeof(AppInit).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.GetValue(null)))
			.Concat(lasting.SelectMany(o => o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.GetValue(o))))
			.OfType<Delegate>().SelectMany(d => d.GetInvocationList()).Select(d => d.Target).ToArray();
		Assert.DoesNotContain(handlers, t => (t is UnityEngine.Object o && o == null) || (t is TutorialSystem && t != rootTutorial));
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
