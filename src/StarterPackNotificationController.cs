/*
 * Shows the starter-pack popup in automatic mode when StarterPack says it should, and invokes the
 * callback after that popup closes.
 */
using System;

public class StarterPackNotificationController : NotificationController 
{
	private Action mCallback;

	public bool Show(Action callback)
	{
		bool shouldShow = StarterPack.ShouldShowNotification();

		if (shouldShow)
		{
			mCallback = callback;
			// Remove-then-add keeps exactly one subscription across repeated Show calls.
			PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
			PopupManager.Instance.OnPopupClosed += OnPopupClosed;

		    StarterPackPopup.Show(PopupOpenMode.Auto);
		}

		return shouldShow;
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
