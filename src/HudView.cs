/*
 * Drives the HUD menu button: a click plays the press sound, opens the menu popup and reports the
 * click, and every level color change resets the button image to one fixed color rather than a
 * level color.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudView : MonoBehaviour
{
	private LevelColors mLevelColors;

	[SerializeField]
	private Image mMenuButtonImage = null;

	public void OnMenuButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.OpenPopup(Popup.Menu);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = "hud", buttonName = "menuButton" });
	}

	public void Init(Scene scene)
	{
		mLevelColors = scene.GetObject<LevelColors>();
		mLevelColors.OnColorsChanged += OnLevelColorsChanged;
	}

	private void OnDestroy()
	{
		mLevelColors.OnColorsChanged -= OnLevelColorsChanged;
	}

	private void OnLevelColorsChanged()
	{
		mMenuButtonImage.color = new Color(0.294f, 0.462f, 0.568f);
	}
}
