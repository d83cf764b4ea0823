/*
 * Turns gameplay, UI, store, rewarded-video and skin events into named analytics events sent
 * through AnalyticsService. Init looks up scene objects and systems and subscribes the handlers.
 * Each handler builds a string-to-object parameter dictionary, mostly through shared builders that
 * read profile, coin, skin and mission state, and then logs it. Some run state is kept between
 * events: OnLevelStarted records the level mode, challenge type, best level and start time that
 * later completed, skipped, abandoned and failed events report, and OnPlayerKilled stores the
 * death cause that the next failure event carries. Two PlayerPrefs flags persist across sessions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{
    /// <summary>
    /// Required to distinguish between missions that finish with zero score, and the very first mission running
    /// </summary>
    private const string WAS_ZERO_LEVEL_UP_REPORTED_KEY = "wasZeroLevelUpReported";
    /// <summary>
    /// Read with a default of 1, so on a fresh install the first title screen counts as the first
    /// one.
    /// </summary>
    private const string IS_FIRST_TITLE_SCREEN_ACTIVATION_KEY = "isFirstTitleScreenActivation";

    /// <summary>
    /// Selects whether CreateRvEventParameters adds the rvAvailable flag.
    /// </summary>
    private enum RvEventType
    {
        Impression = 0,
        Watch = 1
    }

    /// <summary>
    /// Filled by OnPlayerKilled and reported as terminationReason by the next missionFailed event;
    /// it stays empty until a death occurs.
    /// </summary>
    private string mLastTerminationReason = string.Empty;

    [SerializeField] private BackButtonHandler mBackButtonHandler;
    private TitleScreen mTitleScreen;
    private GameRunController mGameController;
    private LevelProgress mLevelProgress;

    private InteractiveTutorialSystem mInteractiveTutorialSystem;
    private KillSystem mKillSystem;

    private LevelMode mCurrentLevelMode;
    private ChallengeType mChallengeType;

    /// <summary>
    /// Indexed by the integer value of LevelMode, so the order must line up with that enum; a value
    /// past the last entry throws IndexOutOfRangeException.
    /// </summary>
    private readonly string[] LEVEL_MODES = { "new", "revive", "retry", "iapCoinsRevive", "mission" };
    /// <summary>
    /// Best level captured in OnLevelStarted. Mission events report this value rather than the live
    /// one, and it is 0 before any level has started.
    /// </summary>
    private int mUserLevelOfLastRun;

    /// <summary>
    /// Indexed by the integer value of ReviveStatus in OnRevivePointReached, so the order must
    /// match that enum.
    /// </summary>
    private readonly string[] REVIVE_STATES = { "notOffered", "alreadyUsed", "rvNotAvailable", "offered" };

    /// <summary>
    /// Both arrays are indexed by enum values and joined in GetMissionEntryType; the empty
    /// continuation entry leaves the screen name without a suffix.
    /// </summary>
    private readonly string[] MISSION_ENTRY_SCREEN = { "GamePlay", "LevelSelection" };
    private readonly string[] MISSION_CONTINUATION = { string.Empty, "AutoContinue" };
    private MissionEntryScreen mMissionEntryType;
    private MissionContinuation mMissionEntryTypeState;

    /// <summary>
    /// Holds the start time while a run is active. CalculateMissionPlayTime overwrites it with the
    /// elapsed seconds, and OnLevelStarted then carries that value into mPreRevivePlayTime for a
    /// revive.
    /// </summary>
    private float mMissionPlayTime;
    private float mPreRevivePlayTime;

    /// <summary>
    /// Must run once before any tracked event fires, because the handlers use the scene references
    /// cached here. The zero level-up event is logged only the first time on a device, guarded by a
    /// PlayerPrefs flag.
    /// </summary>
    public void Init(Scene scene)
    {
        mGameController = scene.GetObject<GameRunController>();
        mTitleScreen = scene.GetObject<TitleScreen>();
        mLevelProgress = scene.GetObject<LevelProgress>();
        mInteractiveTutorialSystem = scene.GetSystem<InteractiveTutorialSystem>();
        mKillSystem = scene.GetSystem<KillSystem>();

        mTitleScreen.OnTitleScreenActivated += OnTitleLevelActivated;
        mGameController.OnLevelStarted += OnLevelStarted;
        mGameController.OnGameCancelled += OnGameCancelled;
        mGameController.OnLevelSuccessful += OnLevelSuccessful;
        SkipLevelController.Instance.OnLevelSkipped += OnLevelSkipped;
        mInteractiveTutorialSystem.OnTutorialStepReached += OnTutorialStepReached;
        mKillSystem.OnPlayerKilled += OnPlayerKilled;
        ReviveEventDispatcher.OnRevivePointReached += OnRevivePointReached;

        UiEventDispatcher.OnClick += OnUiButtonClick;
        UiEventDispatcher.OnPopup += OnUiPopupOpen;
        RvService.OnRvImpression += OnRvImpression;
        RvService.OnRvWatch += OnRvWatch;
        GameStateManager.OnStateChanged += OnGameStateChanged;
        SkinState.OnSkinUnlocked += OnSkinUnlocked;

        StorePopup.OnStoreEntered += OnStoreEntered;
        StorePopup.OnStoreItemClicked += OnStoreItemClicked;
        StarterPackPopup.OnStarterPackEntered += OnStarterPackEntered;
        StarterPackPopup.OnStarterPackItemClicked += OnStarterPackItemClicked;

        if (!WasZeroLevelUpReported)
        {
            WasZeroLevelUpReported = true;
            LogLevelUpEvent(completedLevelNumber: 0);
        }
    }

    /// <summary>
    /// Detaches the handlers from the statically accessed event sources so they stop calling into
    /// this component after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        ReviveEventDispatcher.OnRevivePointReached -= OnRevivePointReached;
        UiEventDispatcher.OnClick -= OnUiButtonClick;
        UiEventDispatcher.OnPopup -= OnUiPopupOpen;
        RvService.OnRvImpression -= OnRvImpression;
        RvService.OnRvWatch -= OnRvWatch;
        GameStateManager.OnStateChanged -= OnGameStateChanged;
        SkinState.OnSkinUnlocked -= OnSkinUnlocked;
        StorePopup.OnStoreEntered -= OnStoreEntered;
        StorePopup.OnStoreItemClicked -= OnStoreItemClicked;
        StarterPackPopup.OnStarterPackEntered -= OnStarterPackEntered;
        StarterPackPopup.OnStarterPackItemClicked -= OnStarterPackItemClicked;
    }

    /// <summary>
    /// Entering level selection marks the next mission as started from that screen and clears any
    /// auto-continue suffix.
    /// </summary>
    private void OnGameStateChanged(GameState state)
    {
        if (state == GameState.LevelSelection)
        {
            mMissionEntryTypeState = MissionContinuation.None;
            mMissionEntryType = MissionEntryScreen.LevelSelection;
        }
    }

    /// <summary>
    /// Reports whether this is the first title screen on the device, then clears the flag. The next
    /// mission is marked as entered from gameplay, with no continuation suffix.
    /// </summary>
    private void OnTitleLevelActivated()
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>
        {
            { "firstScreen", IsFirstTitleScreenActivation ? 1 : 0 }
        };
        AnalyticsService.Instance.LogEvent("mainScreen", eventParameters);
        IsFirstTitleScreenActivation = false;
        mMissionEntryTypeState = MissionContinuation.None;
        mMissionEntryType = MissionEntryScreen.Gameplay;
    }

    private void OnTutorialStepReached(TutorialStepInfo tutorialStepInfo)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>
        {
            { "stepType", "mandatory" },
            { "tutorialName", "FTUE" },
            { "tutorialStepID", tutorialStepInfo.stepId },
            { "tutorialStepName", tutorialStepInfo.stepName },
            { "userScore", tutorialStepInfo.score }
        };

        AnalyticsService.Instance.LogEvent("tutorialStep", eventParameters);
    }

    /// <summary>
    /// levelIndex is zero-based, so completing index 4 reports level-up number 5. Setting
    /// AutoContinue afterwards makes the next mission's entry type carry the continuation suffix.
    /// </summary>
    private void OnLevelSuccessful(ChallengeType challengeType, int levelIndex)
    {
        LogLevelUpEvent(completedLevelNumber: levelIndex + 1);
        Dictionary<string, object> eventParameters = CreateMissionEventParameters(levelIndex);
        eventParameters.Add("missionPlayTime", CalculateMissionPlayTime());
        AnalyticsService.Instance.LogEvent("missionCompleted", eventParameters);
        mMissionEntryTypeState = MissionContinuation.AutoContinue;
    }

    /// <summary>
    /// Reports the skip as a completed mission with a completion type, without a level-up event.
    /// </summary>
    private void OnLevelSkipped(int levelIndex)
    {
        Dictionary<string, object> eventParameters = CreateMissionEventParameters(levelIndex);
        eventParameters.Add("missionPlayTime", CalculateMissionPlayTime());
        eventParameters.Add("missionCompletedType", "skip");
        AnalyticsService.Instance.LogEvent("missionCompleted", eventParameters);
    }

    /// <summary>
    /// The parameters are built from the mode and challenge type stored just above, and the
    /// play-time fields are updated last. For a revive, the elapsed seconds left in
    /// mMissionPlayTime by the failure report become mPreRevivePlayTime before the start time is
    /// overwritten; other modes reset it to 0.
    /// </summary>
    private void OnLevelStarted(LevelMode levelMode, ChallengeType challengeType)
    {
        mCurrentLevelMode = levelMode;
        mChallengeType = challengeType;
        mUserLevelOfLastRun = ProfileState.BestLevel;

        Dictionary<string, object> eventParameters = CreateMissionEventParameters(ProfileState.CurrentLevel);
        // Coins spent are reported only when the run was started as a coin revive.
        eventParameters.Add("hardCurrencySpent", mCurrentLevelMode == LevelMode.CoinsRevive ? ReviveState.Instance.RequiredCoins : 0);
        AnalyticsService.Instance.LogEvent("missionStarted", eventParameters);

        mPreRevivePlayTime = levelMode == LevelMode.Revive || levelMode == LevelMode.CoinsRevive ? mMissionPlayTime : 0f;
        mMissionPlayTime = Time.time;
    }

    /// <summary>
    /// Builds the cause from the obstacle type string, adding an underscore and the index when the
    /// index is not -1; for example, a type string X with index 3 gives X_3.
    /// </summary>
    private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo)
    {
        mLastTerminationReason = EntityUtils.GetEntityTypeString(playerDeathInfo.obstacleType);
        if (playerDeathInfo.obstacleIndex != -1)
        {
            mLastTerminationReason += string.Format("_{0}", playerDeathInfo.obstacleIndex);
        }
    }

    /// <summary>
    /// Abandonment uses the profile's current level rather than a passed index.
    /// </summary>
    private void OnGameCancelled()
    {
        Dictionary<string, object> eventParameters = CreateMissionEventParameters(ProfileState.CurrentLevel);
        eventParameters.Add("abandonType", "backToMainMenu");
        eventParameters.Add("missionPlayTime", CalculateMissionPlayTime());

        AnalyticsService.Instance.LogEvent("missionAbandoned", eventParameters);
    }

    private void OnStoreEntered(StoreEntryLocation storeEntryLocation)
    {
        Dictionary<string, object> eventParameters = CreateShopEventParameters(storeEntryLocation);
        AnalyticsService.Instance.LogEvent("shopEntered", eventParameters);
    }

    private void OnStoreItemClicked(string itemName, StoreEntryLocation storeEntryLocation)
    {
        Dictionary<string, object> eventParameters = CreateShopEventParameters(storeEntryLocation);
        eventParameters.Add("itemName", itemName);
        AnalyticsService.Instance.LogEvent("shopClicked", eventParameters);
    }

    /// <summary>
    /// missionID is the one-based current level as a string, so CurrentLevel 0 gives "1".
    /// </summary>
    private Dictionary<string, object> CreateShopEventParameters(StoreEntryLocation storeEntryLocation)
    {
        return new Dictionary<string, object>
        {
            { "shopName", "Store" },
            { "missionID", (ProfileState.CurrentLevel + 1).ToString() },
            { "shopEntryType", ShopUtils.GetShopEntryTypeString(storeEntryLocation) },
            { "userLevel", ProfileState.BestLevel },
            { "hardCurrencyBalance", CoinManager.Instance.TotalCoins },
        };
    }

    private void OnStarterPackEntered()
    {
        AnalyticsService.Instance.LogEvent("shopEntered", CreateStarterPackEventParameters());
    }

    private void OnStarterPackItemClicked()
    {
        var eventParameters = CreateStarterPackEventParameters();
        eventParameters.Add("itemName", "starterPack");
        AnalyticsService.Instance.LogEvent("shopClicked", eventParameters);
    }

    /// <summary>
    /// Same keys as the store builder, but with a fixed shop name and entry type.
    /// </summary>
    private Dictionary<string, object> CreateStarterPackEventParameters()
    {
        return new Dictionary<string, object>
        {
            { "shopName", "StarterPack" },
            { "missionID", (ProfileState.CurrentLevel + 1).ToString() },
            { "shopEntryType", "mainScreen" },
            { "userLevel", ProfileState.BestLevel },
            { "hardCurrencyBalance", CoinManager.Instance.TotalCoins },
        };

    }

    /// <summary>
    /// Common payload for mission events. missionID is levelIndex + 1 as a string, and userLevel is
    /// the value captured at level start. missionType is Regular only for ChallengeType.Regular and
    /// Challenge for every other type, but challenge level and step are added only for Mission when
    /// a mission is active.
    /// </summary>
    private Dictionary<string, object> CreateMissionEventParameters(int levelIndex)
    {
        var eventParameters = new Dictionary<string, object>
        {
            { "isTutorial", false },
            { "missionID", (levelIndex + 1).ToString() },
            { "missionName", LevelData.Instance.GetNarrativeForLevelIndex(levelIndex) },
            { "missionStartedType", GetCurrentLevelModeString() },
            { "userScore", GetUserScore() },
            { "userLevel", mUserLevelOfLastRun },
            { "missionEntryType", GetMissionEntryType() },
            { "skinName", GetSkinName(SkinState.CurrentSkin) },
            { "hardCurrencyBalance", CoinManager.Instance.TotalCoins }
        };

        eventParameters.Add("missionType", mChallengeType == ChallengeType.Regular ? "Regular" : "Challenge");
        if (mChallengeType == ChallengeType.Mission && MissionState.Instance.HasActiveMission())
        {
            AddChallengeData(eventParameters);
        }

        return eventParameters;
    }

    /// <summary>
    /// userLevel advances by one only when the completed number is exactly one past the best level:
    /// with BestLevel 4, completing 5 reports 5, while completing 3 reports 4.
    /// </summary>
    private void LogLevelUpEvent(int completedLevelNumber)
    {
        int targetLevel = ProfileState.BestLevel;
        if (completedLevelNumber == ProfileState.BestLevel + 1)
        {
            targetLevel = ProfileState.BestLevel + 1;
        }

        var eventParameters = new Dictionary<string, object>
        {
            { "levelUpName", string.Format("mission_{0}_completed", completedLevelNumber) },
            { "userLevel", targetLevel },
            { "userScore", GetUserScore() },
            { "skinName", GetSkinName(SkinState.CurrentSkin) },
            { "hardCurrencyBalance", CoinManager.Instance.TotalCoins }
        };

        AnalyticsService.Instance.LogEvent("levelUp", eventParameters);
    }

    /// <summary>
    /// Mission type and id are added only when the click carries them.
    /// </summary>
    private void OnUiButtonClick(ClickInfo clickInfo)
    {
        var eventParameters = new Dictionary<string, object>
        {
            { "UIAction", "Click" },
            { "UILocation", clickInfo.location },
            { "UIName", clickInfo.buttonName },
            { "UIType", "Button" }
        };

        if (clickInfo.missionType != null)
        {
            eventParameters.Add("missionType", clickInfo.missionType);
        }

        if (clickInfo.missionId != null)
        {
            eventParameters.Add("missionID", clickInfo.missionId);
        }

        LogUiInteractionEvent(eventParameters);
    }

    /// <summary>
    /// The popup location fills both UILocation and UIName.
    /// </summary>
    private void OnUiPopupOpen(PopupInfo popupInfo)
    {
        var eventParameters = new Dictionary<string, object>
        {
            { "UIAction", popupInfo.openMode.ToString() },
            { "UILocation", popupInfo.location },
            { "UIName", popupInfo.location },
            { "UIType", "Impression" }
        };

        if (popupInfo.missionType != null)
        {
            eventParameters.Add("missionType", popupInfo.missionType);
        }

        LogUiInteractionEvent(eventParameters);
    }

    /// <summary>
    /// Adds the shared balance and level fields, plus challenge data whenever a mission is active,
    /// whatever mission type the source event has.
    /// </summary>
    private void LogUiInteractionEvent(Dictionary<string, object> eventParameters)
    {
        eventParameters.Add("userLevel", ProfileState.BestLevel);
        eventParameters.Add("hardCurrencyBalance", CoinManager.Instance.TotalCoins);

        if (MissionState.Instance.HasActiveMission())
        {
            AddChallengeData(eventParameters);
        }

        AnalyticsService.Instance.LogEvent("uiInteraction", eventParameters);
    }

    /// <summary>
    /// Public entry point for other components; the time-out value is passed through unchanged.
    /// </summary>
    public void LogEngageResponseStatus(int timeOut, string groupName)
    {
        var eventParameters = new Dictionary<string, object>
        {
            { "timedOut", timeOut },
            { "groupName", groupName }
        };

        AnalyticsService.Instance.LogEvent("engageResponseStatus", eventParameters);
    }

    /// <summary>
    /// Callers check HasActiveMission first, because GetChallengeStep reads ActiveMissionId.Value.
    /// </summary>
    private void AddChallengeData(Dictionary<string, object> eventParameters)
    {
        eventParameters.Add("challengeLevel", MissionState.Instance.MissionIndex);
        eventParameters.Add("challengeStep", GetChallengeStep());
    }

    private int GetChallengeStep()
    {
        Mission mission = MissionHolder.Instance.GetMission(MissionState.Instance.ActiveMissionId.Value);

        // We start with -1 progress, so increment 0 to 1 for current step display purpose
        return mission.GetCurrentProgress() + 1;
    }

    private void OnRvImpression(RvInfo rvInfo)
    {
        Dictionary<string, object> eventParameters = CreateRvEventParameters(rvInfo, RvEventType.Impression);
        AnalyticsService.Instance.LogEvent("rvImpression", eventParameters);
    }

    private void OnRvWatch(RvInfo rvInfo)
    {
        Dictionary<string, object> eventParameters = CreateRvEventParameters(rvInfo, RvEventType.Watch);
        AnalyticsService.Instance.LogEvent("rvWatched", eventParameters);
    }

    /// <summary>
    /// rvAvailable is sent only for impressions, as 1 or 0. Challenge step and level are added
    /// inline, using the same keys as AddChallengeData.
    /// </summary>
    private Dictionary<string, object> CreateRvEventParameters(RvInfo rvInfo, RvEventType rvEventType)
    {
        var eventParameters = new Dictionary<string, object>
        {
            { "location", rvInfo.location },
            { "rvOrigin", rvInfo.origin },
            { "rvType", rvInfo.type },
            { "userScore", GetUserScore() },
            { "userLevel", ProfileState.BestLevel },
            { "skinName", GetSkinName(SkinState.CurrentSkin) },
            { "hardCurrencyCollected", rvInfo.hardCurrencyCollected },
            { "hardCurrencyBalance", CoinManager.Instance.TotalCoins }
        };

        if (rvEventType == RvEventType.Impression)
        {
            eventParameters.Add("rvAvailable", rvInfo.isRvAvailable ? 1 : 0);
        }

        if (rvInfo.missionType != null)
        {
            eventParameters.Add("missionType", rvInfo.missionType);
        }

        if (MissionState.Instance.HasActiveMission())
        {
            eventParameters.Add("challengeStep", GetChallengeStep());
            eventParameters.Add("challengeLevel", MissionState.Instance.MissionIndex);
        }

        return eventParameters;
    }

    /// <summary>
    /// Reports the failure with the revive status text and the last recorded death cause. The play
    /// time computed here is what a following revive start carries forward.
    /// </summary>
    private void OnRevivePointReached(ReviveStatus reviveStatus)
    {
        Dictionary<string, object> eventParameters = CreateMissionEventParameters(ProfileState.CurrentLevel);
        eventParameters.Add("reviveOffered", REVIVE_STATES[(int)reviveStatus]);
        eventParameters.Add("terminationReason", mLastTerminationReason);
        eventParameters.Add("missionPlayTime", CalculateMissionPlayTime());
        AnalyticsService.Instance.LogEvent("missionFailed", eventParameters);
    }

    private void OnSkinUnlocked(Skin skinType)
    {
        var eventParameters = new Dictionary<string, object>
        {
            { "skinName", GetSkinName(skinType) }
        };

        AnalyticsService.Instance.LogEvent("achievement", eventParameters);
    }

    /// <summary>
    /// Turns the stored start time into elapsed seconds, adds any time carried from before a
    /// revive, and rounds. Example: a start at 10 and a revive point at 40 give 30; a revive
    /// started at 50 keeps 30, and completion at 70 gives 20 + 30 = 50.
    /// </summary>
    private int CalculateMissionPlayTime()
    {
        mMissionPlayTime = Time.time - mMissionPlayTime;
        return Mathf.RoundToInt(mMissionPlayTime + mPreRevivePlayTime);
    }

    #region Utils
    private string GetSkinName(Skin skinType)
    {
        return SkinUtils.SkinNameFromSkin(skinType);
    }

    private string GetCurrentLevelModeString()
    {
        return LEVEL_MODES[(int)mCurrentLevelMode];
    }

    /// <summary>
    /// Converts the fill fraction to a percentage and truncates toward zero, so 0.756 becomes 75.
    /// </summary>
    private int GetUserScore()
    {
        return (int)(mLevelProgress.TotalFillPercentage * 100);
    }

    /// <summary>
    /// Joins the entry screen and continuation texts: entries at index 1 and 1 give
    /// LevelSelectionAutoContinue, while a continuation at index 0 adds nothing.
    /// </summary>
    private string GetMissionEntryType()
    {
        return string.Format("{0}{1}",
                             MISSION_ENTRY_SCREEN[(int)mMissionEntryType],
                             MISSION_CONTINUATION[(int)mMissionEntryTypeState]);
    }

    /// <summary>
    /// Stored as an int in PlayerPrefs: a missing key or 0 reads as false, and the setter writes 1
    /// or 0.
    /// </summary>
    private bool WasZeroLevelUpReported
    {
        get => PlayerPrefs.GetInt(WAS_ZERO_LEVEL_UP_REPORTED_KEY, 0) != 0;
        set => PlayerPrefs.SetInt(WAS_ZERO_LEVEL_UP_REPORTED_KEY, value ? 1 : 0);
    }

    private bool IsFirstTitleScreenActivation
    {
        get => PlayerPrefs.GetInt(IS_FIRST_TITLE_SCREEN_ACTIVATION_KEY, 1) != 0;
        set => PlayerPrefs.SetInt(IS_FIRST_TITLE_SCREEN_ACTIVATION_KEY, value ? 1 : 0);
    }
    #endregion
}
