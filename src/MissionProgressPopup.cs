/*
 * Shows the active mission's progress and, once the mission is finished, the chest that pays its
 * prize. The static ShowIfMissionIsActive opens the popup through PopupManager and configures the
 * single instance registered in Awake; if the status is ReadyToAwardPrice it records the prize as
 * awarded right away and switches the view to the chest. Opening the chest either unlocks the
 * Astronaut skin the first time or adds coins on later completions, in which case the coins appear
 * after the chest animation event and the popup closes two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MissionProgressPopup : MonoBehaviour {

    [SerializeField]
    private Text mDescriptionLabel;
    [SerializeField]
    private GameObject mRunButton;
    [SerializeField]
    private GameObject mOpenChestButton;
    [SerializeField]
    private GameObject mUseSkinButton;
    [SerializeField]
    private GameObject mLaterButton;
    [SerializeField]
    private GameObject mCloseButton;
    [SerializeField]
    private GameObject mTimerLabel;
    [SerializeField]
    private GameObject mChestItem;
    [SerializeField]
    private GameObject mChestCoins;
    [SerializeField]
    private Animator mChestAnimator;

    private const string LOCATION = "missionProgressPopup";

    private Scene mScene;

    /// <summary>
    /// True when this showing found the mission ready to award its prize; it hides the run, later
    /// and close buttons and the timer.
    /// </summary>
    private bool mIsMissionCompleted;
    /// <summary>
    /// Set once the chest is opened, which ends the hardware back button's interception.
    /// </summary>
    private bool mWasChestOpened;

    private static MissionProgressPopup smInstance;

    public static bool ShowIfMissionIsActive(PopupOpenMode popupOpenMode)
    {
        if (!MissionState.Instance.HasActiveMission())
        {
            return false;
        }

        PopupManager.Instance.OpenPopup(Popup.MissionProgress);
        UiEventDispatcher.NotifyPopupOpen(new PopupInfo
            {
                location = LOCATION,
                openMode = popupOpenMode,
                missionType = "challenge"
            });

        // ActiveMissionId is read before MarkPriceAwarded, because awarding clears the active
        // mission when it is this one.
        MissionId missionId = MissionState.Instance.ActiveMissionId.Value;
        MissionStatus missionStatus = MissionState.Instance.GetMissionStatus(missionId);

        smInstance.mIsMissionCompleted = (missionStatus == MissionStatus.ReadyToAwardPrice);
        smInstance.mWasChestOpened = false;
        if (smInstance.mIsMissionCompleted)
        {
            // The prize is recorded when the popup opens, before the chest is opened, and this
            // also ends the mission's active state.
            MissionState.Instance.MarkPriceAwarded(missionId);
        }
        smInstance.UpdateView();

        return true;
    }

    public bool OnHardwareBackButtonClicked()
    {
        // Block hardware key if mission is completed and the chest was not opened yet
        if (mIsMissionCompleted && !mWasChestOpened)
        {
            OpenChestAndAwardPrice();
            return false;
        }
        return true;
    }

    public void OnCloseButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
            {
                location = LOCATION, buttonName = "closeButton"
            });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        ClosePopup();
    }

    public void OnLaterButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
            {
                location = LOCATION, buttonName = "laterButton"
            });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        ClosePopup();
    }

    public void OnRunButtonClicked()
    {
        if (MissionState.Instance.HasActiveMission())
        {
            UiEventDispatcher.NotifyButtonClick(new ClickInfo
                {
                    location = LOCATION, buttonName = "runButton"
                });
            AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);

            MissionId missionId = MissionState.Instance.ActiveMissionId.Value;
            Mission mission = MissionHolder.Instance.GetMission(missionId);
            // Runs the active mission, e.g. HarmlessSpreeMission starts its current level; the
            // popup then closes whether or not a mission was active.
            mission.Run();
        }
        ClosePopup();
    }

    public void OnOpenChestButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
            {
                location = LOCATION, buttonName = "openChestButton"
            });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        OpenChestAndAwardPrice();
    }

    public void OnUseSkinButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
            {
                location = LOCATION, buttonName = "useSkinButton"
            });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);

        // Equips the Astronaut skin, the item this chest unlocks the first time.
        SkinState.CurrentSkin = Skin.Astronaut;
        SkinState.MarkAllSkinsSeen();

        ClosePopup();
    }

    private void UpdateView()
    {
        mDescriptionLabel.text =
            mIsMissionCompleted ? HarmlessSpreeMission.MISSION_SUCCESS_TEXT : HarmlessSpreeMission.MISSION_DESCRIPTION_TEXT;

        mCloseButton.SetActive(!mIsMissionCompleted);
        mLaterButton.SetActive(!mIsMissionCompleted);
        mRunButton.SetActive(!mIsMissionCompleted);
        mOpenChestButton.SetActive(mIsMissionCompleted);
        mTimerLabel.SetActive(!mIsMissionCompleted);

        // Chest contents, the use-skin button and the animator are reset on each showing so a
        // previous opening does not carry over.
        mChestCoins.SetActive(false);
        mChestItem.SetActive(false);
        mUseSkinButton.SetActive(false);
        mChestAnimator.SetTrigger("Reset");
    }

    private void OpenChestAndAwardPrice()
    {
        mWasChestOpened = true;

        mOpenChestButton.SetActive(false);

        // Only award this skin once
        if (!SkinState.IsSkinUnlocked(Skin.Astronaut))
        {
            SkinState.UnlockSkin(Skin.Astronaut);
            SkinState.ResetPendingSkin();

            mChestAnimator.SetTrigger("Open");

            mChestItem.SetActive(true);
            mUseSkinButton.SetActive(true);
            mCloseButton.SetActive(true);
        }
        else
        {
            // Later completions pay 5 coins at once; the coin visuals wait for the chest animation
            // to raise its event.
            CoinManager.Instance.TotalCoins += 5;
            // Removing before adding keeps at most one subscription.
            ChestOpenAnimationEvent.OnChestOpenAnimation -= OnChestOpen;
            ChestOpenAnimationEvent.OnChestOpenAnimation += OnChestOpen;

            mChestAnimator.SetTrigger("Open");
        }
    }

    private void OnChestOpen()
    {
        ChestOpenAnimationEvent.OnChestOpenAnimation -= OnChestOpen;
        mChestCoins.SetActive(true);

        StartCoroutine(WaitForCoinsAnimationAndClosePopup());
    }

    private IEnumerator WaitForCoinsAnimationAndClosePopup()
    {
        yield return new WaitForSeconds(2);

        ClosePopup();
    }

    private void ClosePopup()
    {
        // Unsubscribing here stops a pending chest animation event from acting on a closed popup.
        ChestOpenAnimationEvent.OnChestOpenAnimation -= OnChestOpen;
        PopupManager.Instance.ClosePopup();
    }

    private void Awake()
    {
        // ShowIfMissionIsActive writes to this instance, so the popup object must have woken
        // before it is first called.
        smInstance = this;
    }
}
