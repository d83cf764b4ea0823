/*
 * Routes taps on the panel's buttons. Each public handler plays the button-press sound and reports
 * the click under the "buttonPanel" location. Most then raise a static event; the no-ads button
 * starts a purchase instead. Subscriptions made in Awake and removed in OnDestroy do three jobs:
 * they show the panel only on title and post-level screens, keep the skin badge in step with
 * unseen skins, and re-check the no-ads button after a completed purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonPanel : MonoBehaviour
{
  /// <summary>
  /// Static events let subscribers listen without a reference to a panel instance. Each stays null
  /// until something subscribes, which is why every handler checks it before raising.
  /// </summary>
  public static event Action OnSocialClicked;
  public static event Action OnRateUsClicked;
  public static event Action OnSkinClicked;
  public static event Action OnMoreAppsClicked;

  [SerializeField]
  private GameObject mSkinNotification;
  [SerializeField]
  private Button mNoAdsButton;


  public void OnSocialButtonClicked()
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
    NotifyButtonClick("socialButton");
    if (OnSocialClicked != null) {
      OnSocialClicked();
    }
  }


  public void OnSkinButtonClicked()
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
    NotifyButtonClick("skinButton");
    if (OnSkinClicked != null) {
      OnSkinClicked();
    }
  }


  public void OnRateUsButtonClicked()
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
    NotifyButtonClick("rateUsButton");
    if (OnRateUsClicked != null) {
      OnRateUsClicked();
    }
  }


  public void OnNoAdsButtonClicked()
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
    NotifyButtonClick("noAdsButton");

    IapService.Instance.InitiatePurchase(IapItem.NoAds);
  }


  public void OnMoreAppsButtonClicked()
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
    NotifyButtonClick("moreAppsButton");
    if (OnMoreAppsClicked != null) {
      OnMoreAppsClicked();
    }
  }


  private void Awake()
  {
    // Subscribing in Awake rather than OnEnable keeps the state handler attached while the panel
    // is inactive, and that handler is what reactivates it.
    GameStateManager.OnStateChanged += OnGameStateChanged;
    SkinState.OnHasUnseenSkinsChanged += OnHasUnseenSkinsChanged;
    IapService.OnPurchaseComplete += OnPurchaseComplete;
  }


  private void OnDestroy()
  {
    GameStateManager.OnStateChanged -= OnGameStateChanged;
    SkinState.OnHasUnseenSkinsChanged -= OnHasUnseenSkinsChanged;
    IapService.OnPurchaseComplete -= OnPurchaseComplete;
  }


  private void OnEnable()
  {
    // Refreshes the skin badge each time the panel becomes active.
    UpdateView();
  }


  private void OnGameStateChanged(GameState state)
  {
    // Visible only in Title, LevelSuccessful and LevelFailed; any other state hides the panel.
    gameObject.SetActive(state == GameState.Title || state == GameState.LevelSuccessful || state == GameState.LevelFailed);
  }


  private void OnHasUnseenSkinsChanged()
  {
    UpdateView();
  }


  private void OnPurchaseComplete(IapItem item)
  {
    // The purchased item is ignored; any completed purchase re-checks the no-ads button.
    UpdateIapState();
  }


  private void UpdateView()
  {
    mSkinNotification.SetActive(SkinState.HasUnseenSkins);
  }


  private void UpdateIapState()
  {
    // The button stays clickable until the IAP service reports that ads are disabled.
    mNoAdsButton.interactable = !IapService.Instance.AreAdsDisabled();
  }


  private void NotifyButtonClick(String buttonName)
  {
    UiEventDispatcher.NotifyButtonClick(new ClickInfo {location = "buttonPanel", buttonName = buttonName});
  }
}
