/*
 * Shows the skip-level offer and handles its buttons. Show also marks the skip as offered, so it
 * is not offered again until the best level changes. If the player cannot afford the skip, the
 * store opens and the skip is tried again once the store popup closes.
 */
using UnityEngine;

public class SkipLevelPopup : MonoBehaviour
{
	const string LOCATION = "skipLevelPopup";

	public static void Show()
	{
		UiEventDispatcher.NotifyPopupOpen(new PopupInfo { location = LOCATION, openMode = PopupOpenMode.Auto });
		PopupManager.Instance.OpenPopup(Popup.SkipLevel);
		SkipLevelController.Instance.MarkSkipOffered();
	}

	public void ClosePopup()
	{
		PopupManager.Instance.ClosePopup();
	}

	public void OnCloseButtonClicked()
	{
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "closeButton" });
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		ClosePopup();
	}

	public void OnSkipLevelButtonClicked()
	{
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "skipLevelButton" });
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);

		if (SkipLevelController.Instance.CanSkip())
		{
			SkipLevelController.Instance.SkipLevel();
			ClosePopup();
		}
		else
		{
			// Removing first keeps a single subscription if the button is pressed repeatedly.
			PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
			PopupManager.Instance.OnPopupClosed += OnPopupClosed;
			StorePopup.Open(StoreEntryLocation.CoinsForSkipLevel);
		}
	}

	void OnPopupClosed(Popup popup)
	{
		// Only the store closing matters; other popups leave the handler attached.
		if (popup != Popup.Store)
		{
			return;
		}

		PopupManager.Instance.OnPopupClosed -= OnPopupClosed;

		// If coins are still short, the skip popup simply stays open.
		if (SkipLevelController.Instance.CanSkip())
		{
			SkipLevelController.Instance.SkipLevel();
			ClosePopup();
		}
	}
}
