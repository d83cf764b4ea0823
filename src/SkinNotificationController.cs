/*
 * Opens the skin-unlocked popup while SkinState holds a pending skin, then calls back when that
 * popup closes, ignoring closes of other popups.
 */
using System;

public class SkinNotificationController : NotificationController
{
	private Action mCallback;

	public bool Show(Action callback)
	{
		if (!SkinState.PendingSkin.HasValue)
		{
			return false;
		}

		mCallback = callback;
		PopupManager.Instance.OnPopupClosed += OnPopupClosed;
		PopupManager.Instance.OpenPopup(Popup.SkinUnlocked);

		return true;
	}

	private void OnPopupClosed(Popup popup)
	{
		if (popup != Popup.SkinUnlocked)
		{
			return;
		}

		PopupManager.Instance.OnPopupClosed -= OnPopupClosed;

		Action callback = mCallback;
		mCallback = null;
		callback();
	}
}
