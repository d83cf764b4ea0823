/*
 * Shows the rate-us popup when RateUsState reports eligibility and calls back once PopupManager
 * reports that popup closed; closes of other popups are ignored and the handler unsubscribes
 * before calling back.
 */
using System;

public class RateUsNotificationController : NotificationController
{
    private Action mCallback;

    public bool Show(Action callback)
    {
        if (!RateUsState.IsEligibleForRateUs())
        {
            return false;
        }

        mCallback = callback;
        PopupManager.Instance.OnPopupClosed += OnPopupClosed;
        RateUsPopup.Show();

        return true;
    }

    private void OnPopupClosed(Popup popup)
    {
        if (popup != Popup.RateUs)
        {
            return;
        }

        PopupManager.Instance.OnPopupClosed -= OnPopupClosed;

        Action callback = mCallback;
        mCallback = null;
        callback();
    }
}
