/*
 * Opens the starter pack popup and handles its buttons, raising static events when it opens and
 * when buy is pressed. Opening also marks today's notification shown, so ShouldShowNotification
 * stays false for the rest of the day.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Manages the starter pack popup screen.
public class StarterPackPopup : MonoBehaviour
{
	public static event Action OnStarterPackEntered;

	public static event Action OnStarterPackItemClicked;

	[SerializeField] Text mPriceLabel;

	const string LOCATION = "starterPackPopup";

	public static void Show(PopupOpenMode popupOpenMode)
	{
		StarterPack.MarkNotificationShown();

		PopupManager.Instance.OpenPopup(Popup.StarterPack);
		UiEventDispatcher.NotifyPopupOpen(new PopupInfo { location = LOCATION, openMode = popupOpenMode});

		if (OnStarterPackEntered != null)
		{
			OnStarterPackEntered();
		}
	}

	public void OnCloseButtonClicked()
	{
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "closeButton" });
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		ClosePopup();
	}

	public void OnBuyButtonClicked()
	{
		// Listeners run before the popup closes and the purchase starts.
		if (OnStarterPackItemClicked != null)
		{
			OnStarterPackItemClicked();
		}

		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "buyButton" });
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		ClosePopup();
		IapService.Instance.InitiatePurchase(IapItem.StarterPack);
	}

	void OnEnable()
	{
		// Refreshed each time the popup is enabled, so the price reflects the store's current
		// value.
		mPriceLabel.text = IapService.Instance.GetItemPrice(IapItem.StarterPack);
	}

	void ClosePopup()
	{
		PopupManager.Instance.ClosePopup();
	}
}
