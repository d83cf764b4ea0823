using System;

/// <summary>
/// One kind of pending notification. Show returns whether it showed something; if so, it calls the
/// callback once the notification is done.
/// </summary>
public interface NotificationController
{
	bool Show(Action callback);
}
