/*
 * Shows notifications one at a time in constructor order, then invokes the completion callback.
 * Each controller gets ShowNextNotification as its callback, and the index advances before
 * returning, so when a popup finishes the loop resumes with the next controller; with none due,
 * completion runs synchronously.
 */
using System;

public class NotificationQueue
{
	public NotificationQueue(params NotificationController[] controllers)
	{
		mNotificationControllers = controllers;
	}

	public void ShowPendingNotifications(Action completionCallback)
	{
		mCompletionCallback = completionCallback;
		mCurrentNotificationIndex = 0;
		ShowNextNotification();
	}

	private void ShowNextNotification()
	{
		while (mCurrentNotificationIndex < mNotificationControllers.Length)
		{
			bool showing = mNotificationControllers[mCurrentNotificationIndex].Show(ShowNextNotification);
			mCurrentNotificationIndex++;

			if (showing)
			{
				return;
			}
		}

		Action completionCallback = mCompletionCallback;
		mCompletionCallback = null;
		// The field is cleared first so the callback may start a new run; the callback must not be
		// null.
		completionCallback();
	}

	private NotificationController[] mNotificationControllers;
	private int mCurrentNotificationIndex;
	private Action mCompletionCallback;
}
