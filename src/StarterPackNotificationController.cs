using System;

public class StarterPackNotificationController : NotificationController 
{
	private Action mCallback;

	public bool Show(Action callback)
	{
		bool offerSkip = StarterPack.ShouldShowNotification();

		if (offerSkip)
		{
			mCallback = callback;
			// Remove-then-add keeps exactly one handler across repeated Show calls.
			PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
			PopupManager.Instance.OnPopupClosed += OnPopupClosed;

		    StarterPackPopup.Show(PopupOpenMode.Auto);
		}

		return offerSkip;
	}

	private void OnPopupClosed(Popup popup)
	{
		if (popup != Popup.StarterPack)
		{
			return;
		}

		PopupManager.Instance.OnPopupClosed -= OnPopupClosed;

		Action callback = mCallback;
		mCallback = null;
		callback();
	}
}
