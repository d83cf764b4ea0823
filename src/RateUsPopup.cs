/*
 * Shows the rate-us popup and handles its three buttons. Show marks the prompt as shown for this
 * session before opening it through PopupManager. Each button plays a sound, logs its click under
 * the popup's location and closes the popup. The yes button also raises OnRateUsButtonClicked once
 * the popup has closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopup : MonoBehaviour
{
    public static event System.Action OnRateUsButtonClicked;

    const string LOCATION = "rateUsPopup";

    [SerializeField] private Toggle mToggle;

    public static void Show()
    {
        RateUsState.MarkRateUsShownThisSession();
        PopupManager.Instance.OpenPopup(Popup.RateUs);
    }

    public void OnCloseButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "closeButton"});
        ClosePopup();
    }

    public void OnYesButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "yesButton"});
        ClosePopup();
        // The event is raised after closing, so listeners run with the popup already off the
        // stack.
        if (OnRateUsButtonClicked != null)
        {
            OnRateUsButtonClicked();
        }
    }

    public void OnLaterButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "maybeLaterButton"});
        ClosePopup();
    }

    private void ClosePopup()
    {
        // If the toggle is on, suppress the rate us popup
        if (mToggle.isOn)
        {
            RateUsState.Suppress();
        }

        // Close the popup
        PopupManager.Instance.ClosePopup();
    }
}
