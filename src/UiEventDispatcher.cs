/*
 * Static relays for button clicks and popup openings; each Notify method raises its event and does
 * nothing without subscribers.
 */
using System;

public static class UiEventDispatcher {
  public static event Action<ClickInfo> OnClick;

  public static event Action<PopupInfo> OnPopup;

  public static void NotifyButtonClick(ClickInfo clickInfo) {
    if (OnClick != null) {
      OnClick(clickInfo);
    }
  }

  public static void NotifyPopupOpen(PopupInfo popupInfo) {
    if (OnPopup != null) {
      OnPopup(popupInfo);
    }
  }
}
