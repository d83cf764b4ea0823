/*
 * Offers the skip-level popup when SkipLevelController asks for it and calls back once that popup
 * closes.
 */
using System;

public class SkipLevelNotificationController : NotificationController 
{

	private Action mCallback;

	public bool Show(Action callback)
	{
		bool offerSkip = SkipLevelController.Instance.ShouldOfferSkip();

		if (offerSkip)
		{
			mCallback = callback;
			// Removing first keeps a single subscription if Show runs again before the popup
			// closes; removing an absent handler does nothing.
			PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
			PopupManager.Instance.OnPopupClosed += OnPopupClosed;
		    SkipLevelPopup.Show();
		}

		return offerSkip;
	}

	private void OnPopupClosed(Popup popup)
	{
		if (popup != Popup.SkipLevel)
		{
			return;
		}

		PopupManager.Instance.OnPopupClosed -= OnPopupClosed;

		Action callback = mCallback;
		mCallback = null;
		callback();
    }
}
