/*
 * Opens the mission announcement popup only while a mission is active and reports the opening with
 * this popup's location and open mode; both buttons report their click, play the button sound and
 * close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionAnnouncementPopup : MonoBehaviour {

    private const string LOCATION = "missionAnnouncementPopup";

    /// <summary>
    /// The return value tells the caller whether the popup was opened.
    /// </summary>
    public static bool ShowIfMissionIsActive(PopupOpenMode popupOpenMode)
    {
        if (!MissionState.Instance.HasActiveMission())
        {
            return false;
        }

        PopupManager.Instance.OpenPopup(Popup.MissionAnnouncement);
        UiEventDispatcher.NotifyPopupOpen(new PopupInfo
            {
                location = LOCATION,
                openMode = popupOpenMode,
                missionType = "challenge"
            });
        return true;
    }

    public void OnCloseButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
            {
                location = LOCATION, buttonName = "closeButton"
            });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        ClosePopup();
    }

    public void OnOkButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
            {
                location = LOCATION, buttonName = "okButton"
            });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        ClosePopup();
    }

    private void ClosePopup()
    {
        PopupManager.Instance.ClosePopup();
    }
}
