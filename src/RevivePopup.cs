/*
 * Offers to continue a failed run and reports the choice as Stop, Revive or CoinsRevive through
 * the static OnReviveResult. Show stores the mode statically, logs the opening and opens the
 * mission or regular variant. OnPopupOpened, called by PopupManager, resets a two-second timer
 * that Update counts down before revealing the close button. Coin revive deducts at once or opens
 * the store and retries when the store closes. The Rv path closes first and reports the ad
 * callback's outcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : MonoBehaviour
{
    public static event System.Action<ReviveResult> OnReviveResult;

    const float CLOSE_BUTTON_DELAY = 2.0f;
    const string LOCATION = "revivePopup";

    [SerializeField] private GameObject mCloseButton;
    [SerializeField] private Text mCoinsRequiredText;
    [SerializeField] private Button rvButton;
    [SerializeField] private string mLocation;

    private float mRemainingTimeUntilCloseButtonAppearance;
    private static ReviveMode smReviveMode;

    public static void Show(ReviveMode reviveMode)
    {
        smReviveMode = reviveMode;
        // The mode is stored first because GetMissionType reads it for this log entry.
        UiEventDispatcher.NotifyPopupOpen(new PopupInfo{ location = LOCATION, openMode = PopupOpenMode.Auto, missionType = GetMissionType()});

        if (reviveMode == ReviveMode.MissionUntimed)
        {
            PopupManager.Instance.OpenPopup(Popup.MissionRevive);
        }
        else
        {
            PopupManager.Instance.OpenPopup(Popup.Revive);
        }
        
    }

    public static void NoRevive()
    {
        NotifyReviveResult(ReviveResult.Stop);
    }

    /// <summary>
    /// This returns void, so PopupManager's back-button path also closes the popup after Stop is
    /// reported.
    /// </summary>
    public void OnHardwareBackButtonClicked()
    {
        NoRevive();
    }

    public void OnPopupOpened()
    {
        // The delay restarts on every opening, including re-opening after the store.
        mRemainingTimeUntilCloseButtonAppearance = CLOSE_BUTTON_DELAY;
        mCoinsRequiredText.text = ReviveState.Instance.RequiredCoins.ToString();
        UpdateRvButton();
        UpdateView();

        RvService.NotifyRvImpression(CreateRvInfo(0));
    }

    public void OnCloseButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{location = LOCATION, buttonName = "closeButton", missionType = GetMissionType()});
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        PopupManager.Instance.ClosePopup();
        NotifyReviveResult(ReviveResult.Stop);
    }

    
    public void OnCoinReviveClicked()
    {
        if (CoinManager.Instance.CanAfford(ReviveState.Instance.RequiredCoins))
        {
            AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
            UiEventDispatcher.NotifyButtonClick(new ClickInfo{location = LOCATION, buttonName = "continueCoinsButton", missionType = GetMissionType()});

            ReviveWithCoins();
        }
        else
        {
            // Removing before adding keeps exactly one handler when the button is tapped
            // repeatedly.
            PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
            PopupManager.Instance.OnPopupClosed += OnPopupClosed;
            StorePopup.Open(StoreEntryLocation.CoinsForRevive);
        }
    }

    private void OnPopupClosed(Popup popup)
    {
        // Other popups closing leave the handler attached; only the store closing removes it.
        if (popup != Popup.Store)
        {
            return;
        }
        
        PopupManager.Instance.OnPopupClosed -= OnPopupClosed;

        // If the player still cannot afford the revive, nothing happens and the revive popup stays
        // open.
        if (CoinManager.Instance.CanAfford(ReviveState.Instance.RequiredCoins))
        {
            ReviveWithCoins();
        }
    }

    public void OnReviveButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{location = LOCATION, buttonName = "continueButton", missionType = GetMissionType()});
        // The popup closes before the ad. Without an available Rv, Stop is reported straight away.
        PopupManager.Instance.ClosePopup();

        if (RvService.Instance.IsRvAvailable())
        {
            RvService.Instance.ShowRv(CreateRvInfo(0), delegate(bool isSuccess) {
                ReviveResult reviveResult = isSuccess ? ReviveResult.Revive : ReviveResult.Stop;
                NotifyReviveResult(reviveResult);
                });
        }
        else
        {
            NotifyReviveResult(ReviveResult.Stop);
        }
    }

    private void ReviveWithCoins()
    {
        CoinManager.Instance.TotalCoins -= ReviveState.Instance.RequiredCoins;
        NotifyReviveResult(ReviveResult.CoinsRevive);
        // The result is raised while the revive popup is still on top, then it is closed; after
        // the store, that is the popup uncovered again.
        PopupManager.Instance.ClosePopup();
    }

    private void Awake()
    {
        RvService.OnRvAvailabilityChanged += OnRvAvailabilityChanged;
    }

    private void OnDestroy()
    {
        RvService.OnRvAvailabilityChanged -= OnRvAvailabilityChanged;
        PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
    }

    private void OnRvAvailabilityChanged()
    {
        UpdateRvButton();
    }

    private void UpdateRvButton()
    {
        rvButton.interactable = RvService.Instance.IsRvAvailable();
    }

    private RvInfo CreateRvInfo(int currencyCollected)
    {
        return new RvInfo
        {
            location = LOCATION,
            origin = "gameScene",
            type = "revive",
            isRvAvailable = RvService.Instance.IsRvAvailable(),
            hardCurrencyCollected = currencyCollected,
            missionType = GetMissionType(),
        };
    }

    private void Update()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // The countdown is clamped at 0. Example: 2.0 s at 60 fps reveals the button after about
        // 120 frames.
        mRemainingTimeUntilCloseButtonAppearance = Mathf.Max(0, mRemainingTimeUntilCloseButtonAppearance - Time.deltaTime);
        mCloseButton.SetActive(mRemainingTimeUntilCloseButtonAppearance < Mathf.Epsilon);
    }

    private static void NotifyReviveResult(ReviveResult reviveResult)
    {
        if (OnReviveResult != null)
        {
            OnReviveResult(reviveResult);
        }
    }

    private static string GetMissionType()
    {
        // Every mode but Regular, including MissionUntimed, is logged as "Challenge".
        return (smReviveMode == ReviveMode.Regular) ? "Regular" : "Challenge";
    }
}
