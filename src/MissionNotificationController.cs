/*
 * Shows a mission popup for the active mission and hands control back when it closes. Show picks
 * the announcement popup for a mission ready to announce, otherwise the progress popup, marks the
 * mission announced or unlocked only once a popup really opened, then waits for PopupManager to
 * report that popup closed before invoking the stored callback.
 */
using System;

public class MissionNotificationController : NotificationController
{
	public MissionNotificationController(ShowMissionPopupMode showMissionPopupMode)
	{
		mShowMissionPopupMode = showMissionPopupMode;
	}

	public bool Show(Action callback)
	{
		MissionId? currentMissionId = MissionState.Instance.ActiveMissionId;

		if (!currentMissionId.HasValue)
		{
			return false;
		}

		bool anyPopupShown = false;
		MissionStatus missionStatus = MissionState.Instance.GetMissionStatus(currentMissionId.Value);
		
		if (ShouldShowAnnouncement(missionStatus))
		{
			anyPopupShown = MissionAnnouncementPopup.ShowIfMissionIsActive(PopupOpenMode.Auto);
		}
		else if (ShouldShowProgress(missionStatus))
		{
			anyPopupShown = MissionProgressPopup.ShowIfMissionIsActive(PopupOpenMode.Auto);
		}

		if (anyPopupShown)
		{
			mCallback = callback;
			PopupManager.Instance.OnPopupClosed += OnPopupClosed;
			// The same local status is tested again, so the marking branch always matches the
			// popup branch chosen above.
			if (ShouldShowAnnouncement(missionStatus))
			{
				MissionState.Instance.MarkMissionAnnounced(currentMissionId.Value);
			}
			else if (ShouldShowProgress(missionStatus))
			{
				MissionState.Instance.MarkMissionUnlocked(currentMissionId.Value);
			}
		}

		return anyPopupShown;
	}

	private bool ShouldShowAnnouncement(MissionStatus missionStatus)
	{
		return missionStatus == MissionStatus.ReadyToAnnounce;
	}

	private bool ShouldShowProgress(MissionStatus missionStatus)
    {
        bool shouldShowProgress = missionStatus == MissionStatus.ReadyToUnlock;
        // In ShowProgressUnconditionally mode an already unlocked mission also gets the progress
        // popup, and Show then marks it unlocked again.
        shouldShowProgress |= mShowMissionPopupMode == ShowMissionPopupMode.ShowProgressUnconditionally && missionStatus == MissionStatus.Unlocked;
        return shouldShowProgress;
    }

    private void OnPopupClosed(Popup popup)
    {
	    if (popup == Popup.MissionAnnouncement || popup == Popup.MissionProgress)
	    {
			// Unsubscribing before the callback keeps a later close of either popup from firing it
			// twice.
			PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
			NotifyCompletion();
		}
	}

	private void NotifyCompletion()
	{
		Action callback = mCallback;
		// mCallback is cleared before the call, so the callback may start a new Show without its
		// stored value being wiped afterwards.
		mCallback = null;
		callback();
	}

	private Action mCallback;
	private ShowMissionPopupMode mShowMissionPopupMode;
}
