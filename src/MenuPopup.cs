/*
 * Backs the settings menu popup: each handler plays the press sound, reports the click to
 * UiEventDispatcher under the menu location and then acts, by writing a setting, opening another
 * popup, calling a purchase, sign-in or achievements service, opening an external page or raising
 * one of its own events for outside code. Awake subscribes to static settings, purchase and login
 * events and OnDestroy drops them, while Start sets the initial toggle, purchase-button and
 * login-button states from the same sources those events later refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuPopup : MonoBehaviour
{
    private const string LOCATION = "menu";
	/// <summary>
	/// With this constant false, the login or logout button shows according to sign-in state and
	/// the restore-purchases button stays hidden.
	/// </summary>
	private const bool IS_IOS = false;

    /// <summary>
    /// Raised after the click is reported; with no handler attached the click only plays the sound
    /// and reports.
    /// </summary>
    public event Action OnRateUsButtonClicked;
    public event Action OnPrivacySettingsClicked;

	[SerializeField]
	private Toggle mSoundToggle = null;

	[SerializeField]
	private Toggle mMusicToggle = null;

	[SerializeField]
	private Toggle mVibrationToggle = null;

	[SerializeField]
	private Button mNoAdsButton = null;

	[SerializeField]
	private Button mRestorePurchasesButton = null;

	[SerializeField]
	private Button mGpgsLoginButton = null;

	[SerializeField]
	private Button mGpgsLogoutButton = null;

	[SerializeField]
	private GameObject mPrivacySettingsButton = null;

	[SerializeField]
	private GameObject mPrivacyPolicyButton = null;

	[SerializeField]
	private GameObject mTermsOfUseButton = null;

    /// <summary>
    /// PrivacySettings shows only the settings button, PrivacyPolicy shows the policy and terms
    /// buttons, and any other mode hides all three.
    /// </summary>
    public void SetPrivacyMode(PrivacyMode privacyMode)
    {
		mPrivacySettingsButton.SetActive(privacyMode == PrivacyMode.PrivacySettings);
		mPrivacyPolicyButton.SetActive(privacyMode == PrivacyMode.PrivacyPolicy);
		mTermsOfUseButton.SetActive(privacyMode == PrivacyMode.PrivacyPolicy);
    }

	public void OnCloseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.ClosePopup();
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "closeButton" });
	}

	public void OnSoundToggle(bool isChecked)
	{
		// Receives the toggle's new value; the setting is stored before the press sound is
		// requested.
		Settings.IsSoundEnabled = isChecked;
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "soundButton" });
	}

	public void OnMusicToggle(bool isChecked)
	{
		Settings.IsMusicEnabled = isChecked;
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "musicButton" });
	}

	public void OnVibrationToggle(bool isChecked)
	{
		Settings.IsVibrationEnabled = isChecked;
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "vibrationButton" });
	}

	public void OnTutorialButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.OpenPopup(Popup.Tutorial);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "tutorialButton" });
	}

	public void OnNoAdsClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "noAds" });
		// The click is reported before the purchase flow starts; button interactability changes
		// only when OnPurchaseComplete runs UpdateIapState.
		IapService.Instance.InitiatePurchase(IapItem.NoAds);
	}

	public void OnRateUsClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "rateUs" });
        OnRateUsButtonClicked?.Invoke();
	}

	public void OnRestorePurchasesClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "restorePurchases" });
		IapService.Instance.RestorePurchases();
	}

	public void OnCreditsClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "credits" });
		PopupManager.Instance.OpenPopup(Popup.Credits);
	}

	public void OnTermsOfUseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		// Opens the page outside the app through Application.OpenURL; the popup stays open.
		Application.OpenURL("https://publisher.example/terms_of_use_none_multiview.html");
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "termsOfUseButton" });
	}

	public void OnPrivacyPolicyButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		Application.OpenURL("https://publisher.example/privacy_policy_none_multiview.html");
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "privacyPolicyButton" });
	}

	public void OnPrivacySettingsButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "privacySettingsButton" });
		OnPrivacySettingsClicked?.Invoke();
	}

	public void OnGpgsLoginButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "loginButton" });
		GpgsLoginService.Instance.Login();
	}

	public void OnGpgsLogoutButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "logoutButton" });
		GpgsLoginService.Instance.Logout();
	}

	public void OnAchievementsClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "achievementsButton" });
		SocialAchievementsService.Instance.ShowAchievements();
	}

	private void Awake()
	{
		// These are static events, so the handlers must be removed in OnDestroy or the events
		// would keep calling into a destroyed popup.
		Settings.OnSettingsChanged += OnSettingsChanged;
		IapService.OnPurchaseComplete += OnPurchaseComplete;
		GpgsLoginService.OnLoggedIn += OnGpgsLoggedIn;
		GpgsLoginService.OnLoggedOut += OnGpgsLoggedOut;
	}

	private void OnDestroy()
	{
		Settings.OnSettingsChanged -= OnSettingsChanged;
		IapService.OnPurchaseComplete -= OnPurchaseComplete;
		GpgsLoginService.OnLoggedIn -= OnGpgsLoggedIn;
		GpgsLoginService.OnLoggedOut -= OnGpgsLoggedOut;
	}

	private void Start()
	{
		// Start runs after Awake, so the subscriptions already exist when the initial state is
		// read.
		UpdateToggleState();
		UpdateIapState();
		UpdateMultiplexedButtonState();
	}

	private void OnSettingsChanged()
	{
		UpdateToggleState();
	}

	private void UpdateToggleState()
	{
		// Assigning isOn raises the toggle's onValueChanged when the value actually changes, so
		// any handler wired to it runs too.
		mSoundToggle.isOn = Settings.IsSoundEnabled;
		mMusicToggle.isOn = Settings.IsMusicEnabled;
		mVibrationToggle.isOn = Settings.IsVibrationEnabled;
	}

	private void OnPurchaseComplete(IapItem item)
	{
		UpdateIapState();
	}

	private void UpdateIapState()
	{
		// Once ads are disabled, the no-ads and restore-purchases buttons both stop being
		// interactable.
		bool enableButtons = !IapService.Instance.AreAdsDisabled();
		mNoAdsButton.interactable = enableButtons;
		mRestorePurchasesButton.interactable = enableButtons;
	}

	private void OnGpgsLoggedIn()
	{
		UpdateMultiplexedButtonState();
	}

	private void OnGpgsLoggedOut()
	{
		UpdateMultiplexedButtonState();
	}

	private void UpdateMultiplexedButtonState()
	{
		bool isLoggedIn = GpgsLoginService.Instance.IsLoggedIn();
		// Login and logout buttons are mutually exclusive, and both stay hidden when IS_IOS is
		// true.
		mGpgsLoginButton.gameObject.SetActive(!IS_IOS && !isLoggedIn);
		mGpgsLogoutButton.gameObject.SetActive(!IS_IOS && isLoggedIn);
		mRestorePurchasesButton.gameObject.SetActive(IS_IOS);
	}
}
