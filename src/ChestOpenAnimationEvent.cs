/*
 * Static event that any caller can raise through NotifyChestOpened; with no subscribers, raising
 * it does nothing.
 */
using System;

public static class ChestOpenAnimationEvent
{
    public static event Action OnChestOpenAnimation;

    public static void NotifyChestOpened()
    {
        if (OnChestOpenAnimation != null)
        {
            OnChestOpenAnimation();
        }
    }
}
