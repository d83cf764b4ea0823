/*
 * Any code can raise OnRevivePointReached with a ReviveStatus, and nothing happens without
 * subscribers.
 */
using System;

public static class ReviveEventDispatcher {
  public static event Action<ReviveStatus> OnRevivePointReached;

  public static void NotifyRevivePointReached(ReviveStatus reviveStatus) {
    if (OnRevivePointReached != null) {
      OnRevivePointReached(reviveStatus);
    }
  }
}
