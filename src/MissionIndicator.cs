/*
 * Shows a mission button in the Title, LevelSuccessful and LevelFailed states while a mission is
 * active, with one sprite before unlocking and another after. It listens to static events of
 * MissionState and GameStateManager, subscribing in Awake and unsubscribing in OnDestroy so those
 * events drop this object once it is destroyed. A click opens the announcement or the progress
 * popup depending on the active mission's status.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionIndicator : MonoBehaviour {

    [SerializeField]
    private GameObject mHolder;
    [SerializeField]
    private Image mImage;
    [SerializeField]
    private Sprite mImageAnnounced;
    [SerializeField]
    private Sprite mImageUnlocked;

    /// <summary>
    /// Starts true, so until the first game state change the button shows whenever a mission is
    /// active.
    /// </summary>
    private bool mIsActive = true;

    public void OnClick()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);

        MissionId? activeMissionId = MissionState.Instance.ActiveMissionId;
        if (!activeMissionId.HasValue)
        {
            return;
        }

        // Statuses outside both groups, such as Unannounced or PriceAwarded, open nothing; the
        // sound has already played.
        MissionStatus missionStatus = MissionState.Instance.GetMissionStatus(activeMissionId.Value);
        // Before unlocking only the announcement is shown; from unlocking on, the progress popup,
        // which also awards a completed mission's prize.
        if (missionStatus == MissionStatus.ReadyToAnnounce || missionStatus == MissionStatus.Announced)
        {
            MissionAnnouncementPopup.ShowIfMissionIsActive(PopupOpenMode.Click);
        }
        else if (missionStatus == MissionStatus.ReadyToUnlock || missionStatus == MissionStatus.Unlocked || missionStatus == MissionStatus.ReadyToAwardPrice)
        {
            MissionProgressPopup.ShowIfMissionIsActive(PopupOpenMode.Click);
        }
    }

    private void Awake()
    {
        MissionState.OnActiveMissionChanged += OnCurrentMissionChanged;
        GameStateManager.OnStateChanged += OnGameStateChanged;

        // Reads MissionState.Instance here, so MissionState must have run its Awake before this
        // object.
        UpdateView();
    }

    private void OnDestroy()
    {
        MissionState.OnActiveMissionChanged -= OnCurrentMissionChanged;
        GameStateManager.OnStateChanged -= OnGameStateChanged;
    }

    private void OnCurrentMissionChanged()
    {
        UpdateView();
    }

    private void OnGameStateChanged(GameState state)
    {
        // Any other state hides the button, while UpdateView still keeps the sprite matched to the
        // status for when it reappears.
        mIsActive = state == GameState.Title || state == GameState.LevelSuccessful || state == GameState.LevelFailed;
        UpdateView();
    }

    private void UpdateView()
    {
        MissionId? activeMissionId = MissionState.Instance.ActiveMissionId;

        mHolder.SetActive(mIsActive && activeMissionId.HasValue);

        if (activeMissionId.HasValue)
        {
            MissionStatus missionStatus = MissionState.Instance.GetMissionStatus(activeMissionId.Value);
            if (missionStatus == MissionStatus.ReadyToAnnounce || missionStatus == MissionStatus.Announced)
            {
                mImage.sprite = mImageAnnounced;
            }
            else
            {
                mImage.sprite = mImageUnlocked;
            }
        }
    }
}
