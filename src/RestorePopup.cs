/*
 * Closes the restore popup on its close button, playing the press sound before closing and logging
 * the click afterwards.
 */
using UnityEngine;

public class RestorePopup : MonoBehaviour
{
    public void OnCloseButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        PopupManager.Instance.ClosePopup();
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = "restorePopup", buttonName = "closeButton"});
    }
}
