/*
 * Confirms quitting: yes closes the popup and quits the application, while close and no only close
 * it, each playing the press sound first.
 */
using UnityEngine;

public class ExitConfirmationPopup : MonoBehaviour
{
	public void OnCloseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		ClosePopup();
	}

	public void OnYesButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		ClosePopup();
		Debug.Log("QuitApplication");
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}

	public void OnNoButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		ClosePopup();
	}

	private void ClosePopup()
	{
		PopupManager.Instance.ClosePopup();
	}
}
