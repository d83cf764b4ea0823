/*
 * Closes the tutorial popup from its close button, playing the press sound first and reporting the
 * click after closing.
 */
using UnityEngine;

public class TutorialPopup : MonoBehaviour
{
    public void OnCloseButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        PopupManager.Instance.ClosePopup();
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = "tutorialPopup", buttonName = "closeButton" });
    }
}
