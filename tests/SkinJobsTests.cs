using UnityEngine;
using Xunit;

public class SkinJobsTests
{
	/// <summary>Best level 16 (level 17 reached): PotusStick is unlocked at start-up and pending.</summary>
	private static string StartWithPotusStick(int currentLevel)
	{
		string prefs = TestScene.NewPrefsFile();
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.SetInt("currentLevel", currentLevel);
		PlayerPrefs.SetInt("bestLevel", 16);
		return TestScene.Start(true, prefs);
	}

	// Picking an unlocked skin in the skin selection makes it the current skin, saved, and returns to the title.
	[Fact]
	public void ChoosingAnUnlockedSkinSavesIt()
	{
		string output = StartWithPotusStick(0);
		output += TestScene.Run("wait 1.1", "click ButtonPanel.OnSkinButtonClicked", "screen");
		Assert.Contains("state: Title > SkinSelection", output);

		output += TestScene.Run("click SkinSelector.OnSkinButtonClicked " + (int)Skin.PotusStick, "screen");
		Assert.Equal(Skin.PotusStick, SkinState.CurrentSkin);
		Assert.Equal("PotusStick", PlayerPrefs.GetString("currentSkin"));
		Assert.Contains("state: Title\n", output);
		TestScene.AssertNoException(output);
	}

	// Picking a locked skin opens its info popup (name and required action) and keeps the current skin.
	[Fact]
	public void LockedSkinShowsItsInfo()
	{
		string output = TestScene.Start();
		Skin current = SkinState.CurrentSkin;
		output += TestScene.Run("wait 1.1", "click ButtonPanel.OnSkinButtonClicked", "click SkinSelector.OnSkinButtonClicked " + (int)Skin.Pirate, "screen");
		Assert.Contains("popups: LockedSkinInfo", output);
		Assert.Contains("mSkinName: Pirate", output);
		Assert.Contains("mRequiredAction: Unlock it with 3 revives", output);
		Assert.Equal(current, SkinState.CurrentSkin);
		Assert.Contains("state: Title > SkinSelection", output);
		TestScene.AssertNoException(output);
	}

	// A skin unlocked by its threshold is saved as unlocked and pending, announced by the SkinUnlocked popup when the next run ends; its Use button equips it.
	[Fact]
	public void UnlockedSkinPopupAfterTheRunEquipsIt()
	{
		string output = StartWithPotusStick(1);
		Assert.Equal(Skin.PotusStick, SkinState.PendingSkin);
		Assert.True(SkinState.HasUnseenSkins);
		Assert.Contains("PotusStick", PlayerPrefs.GetString("unlockedSkins"));
		output += TestScene.Run("wait 1", "tap", "wait 3", "screen");
		Assert.Contains("popups: SkinUnlocked", output);
		Assert.Contains("mAchievementDescription: Unlocked with level 17 reached", output);

		output += TestScene.Run("click SkinUnlockedPopup.OnUseButtonClicked", "wait 0.5", "screen");
		Assert.Equal(Skin.PotusStick, SkinState.CurrentSkin);
		Assert.False(SkinState.HasUnseenSkins);
		Assert.Contains("state: LevelFailed", output);
		TestScene.AssertNoException(output);
	}
}
