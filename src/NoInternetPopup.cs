/*
 * Closes the no-internet popup on request, playing the press sound first and reporting the click
 * afterwards.
 */
using UnityEngine;

public class NoInternetPopup : MonoBehaviour
{
	public void OnCloseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.ClosePopup();
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = "noInternetPopup", buttonName = "closeButton" });
	}
}
