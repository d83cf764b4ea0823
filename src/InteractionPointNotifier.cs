/*
 * Passes two tutorial signals, reaching an interaction point and the user finishing an
 * interaction, to subscribers; each Notify method raises its event only when a handler is
 * attached.
 */
using System;

public class InteractionPointNotifier
{
    public event System.Action OnInteractionPointReached;
    public event System.Action OnUserInteractionCompleted;

    public void NotifyInteractionPointReached()
    {
        if (OnInteractionPointReached != null)
        {
            OnInteractionPointReached();
        }
    }

    public void NotifyUserInteractionCompleted()
    {
        if (OnUserInteractionCompleted != null)
        {
            OnUserInteractionCompleted();
        }
    }
}
