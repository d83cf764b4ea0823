/*
 * Boots the game from one scene object: Awake sets up the PSDK plugin, the frame rate and touch
 * settings, and the camera size, then builds an entity Scene filled with shared objects,
 * per-entity component stores and update systems. Each serialized controller and view then gets
 * that Scene through its Init, and event handlers link the title screen, the post-run screen and
 * the game run controller into the level flow. PSDK callbacks drive ads, banners, music muting and
 * a single request for the A/B option used by MissionConfig, whose answer arrives in
 * OnEngagementInfoAvailable. Revive, coin and mission settings are read from JSON files before the
 * title screen starts.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TabTale.Plugins.PSDK;

public class AppInit : MonoBehaviour {
  /// <summary>
  /// Set by the first OnConfigurationLoaded, so the engagement coroutine starts only once however
  /// often that event fires.
  /// </summary>
  private bool mHasRequestedAbGroups;
  const string SESSION_START = "sessionStart";
  const string MORE_APPS = "moreApps";
  /// <summary>
  /// Decision point sent with the engagement request and matched in OnEngagementInfoAvailable;
  /// responses for any other name are ignored.
  /// </summary>
  const string DECISION_POINT = "needNORMERIX";

  [SerializeField]
  private RectTransform mMiddleArea;

  [SerializeField]
  private Transform mWorld;

  [SerializeField]
  private AudioClips mAudioClips;

  [SerializeField]
  private GameRunController mGameRunController;

  [SerializeField]
  private Factory mFactory;

  [SerializeField]
  private OffscreenTextureManager mOffscreenTextureManager;

  [SerializeField]
  private TitleScreen mTitleScreen;

  [SerializeField]
  private MenuPopup mMenuPopup;

  [SerializeField]
  private PostGameRunScreen mPostGameRunScreen;

  [SerializeField]
  private HudView mHudView;

  [SerializeField]
  private GameRunView mGameRunView;

  [SerializeField]
  private LevelView mLevelView;

  [SerializeField]
  private NarrativeView mNarrativeView;

  [SerializeField]
  private LevelTransition mLevelTransition;

  [SerializeField]
  private BackButtonHandler mBackButtonHandler;

  [SerializeField]
  private AnalyticsController mAnalyticsController;

  [SerializeField]
  private Statistics mStatistics;

  [SerializeField]
  private SkinUnlockController mSkinUnlockController;

  [SerializeField]
  private SocialAchievementsController mSocialAchievements;

  [SerializeField]
  private CoinsIndicator mCoinsIndicator;

  [SerializeField]
  private MissionUnlockController mMissionUnlockController;

  [SerializeField]
  private ReviveState mReviveState;

  [SerializeField]
  private MissionHolder mMissionHolder;

  [SerializeField]
  private SkipLevelController mSkipLevelController;

  [SerializeField]
  private NativeCampaignController mNativeCampaignController;

  [SerializeField]
  private StarterPack mStarterPack;

  [SerializeField]
  private Text mTutorialLabel;
  [SerializeField]
  private GameObject mTapAnimation;

  /// <summary>
  /// These plain objects are created with the component rather than set in the inspector; InitScene
  /// registers each of them in mScene under the type given.
  /// </summary>
  private Scene mScene = new Scene();
  private LevelColors mLevelColors = new LevelColors();
  private LevelProgress mLevelProgress = new LevelProgress();
  private LevelShape mLevelShape = new LevelShape();
  private Narrative mNarrative = new Narrative();
  private InteractionPointNotifier mInteractionPointNotifier = new InteractionPointNotifier();

  /// <summary>
  /// Order matters: InitPsdk installs the service implementations before InitSubsystems calls
  /// RvService.Instance.Init, InitScene fills mScene before any subsystem receives it, and the
  /// title screen starts only after the handlers and configs are in place. If PSDK setup fails,
  /// InitPsdk returns early and the remaining steps still run, without PSDK handlers or service
  /// implementations.
  /// </summary>
  private void Awake() {
    InitPsdk();
    InitGlobalSettings();
    SetCameraSize();
    InitScene();
    InitSubsystems();
    WireSubsystems();
    ApplyConfigs();
    TitleScreen.StartTitleScreen();
  }

  private void InitGlobalSettings() {
    Application.targetFrameRate = 60;
    Input.multiTouchEnabled = false;

    // Published here so code reading the static clip set can find it once Awake has run.
    AudioClips.Instance = mAudioClips;
  }

  /// <summary>
  /// Sets the orthographic half-height to the larger of two values: the inverse of the middle
  /// area's anchored height fraction, and the screen's height-to-width ratio. For example, anchors
  /// from 0.1 to 0.9 give 0.8 and 1/0.8 = 1.25, while a portrait screen 1080 wide and 1920 tall
  /// gives about 1.78, so the camera size becomes 1.78.
  /// </summary>
  private void SetCameraSize() {
    Vector3[] worldCorners = new Vector3[4];
    mMiddleArea.GetLocalCorners(worldCorners);
    // Anchors at the same y would make this zero and the inverse below infinite.
    float middleAreaHeightRelativeToCanvas = mMiddleArea.anchorMax.y - mMiddleArea.anchorMin.y;

    float worldWidthInUnits = (1.0f / middleAreaHeightRelativeToCanvas);
    float scaleFactor = (float)Screen.height / (float)Screen.width;
    Camera.main.orthographicSize = Mathf.Max(worldWidthInUnits, scaleFactor);
  }

  private void InitScene() {
    // This component is registered under the MonoBehaviour type, not its own class.
    mScene.AddObject<MonoBehaviour>(this);
    mScene.AddObject<GameRunController>(mGameRunController);
    mScene.AddObject<TitleScreen>(mTitleScreen);
    mScene.AddObject<LevelColors>(mLevelColors);
    mScene.AddObject<LevelProgress>(mLevelProgress);
    mScene.AddObject<Factory>(mFactory);
    mScene.AddObject<LevelShape>(mLevelShape);
    mScene.AddObject<LevelView>(mLevelView);
    mScene.AddObject<Narrative>(mNarrative);
    mScene.AddObject<InteractionPointNotifier>(mInteractionPointNotifier);

    // Each component store is constructed with the same Scene it is registered in.
    mScene.AddComponent<EntityDefinitionComponent>(new EntityDefinitionComponent(mScene));
    mScene.AddComponent<PlayerComponent>(new PlayerComponent(mScene));
    mScene.AddComponent<PositionComponent>(new PositionComponent(mScene));
    mScene.AddComponent<MovementComponent>(new MovementComponent(mScene));
    mScene.AddComponent<PhysicsComponent>(new PhysicsComponent(mScene));
    mScene.AddComponent<FacingComponent>(new FacingComponent(mScene));
    mScene.AddComponent<ColliderComponent>(new ColliderComponent(mScene));
    mScene.AddComponent<KillComponent>(new KillComponent(mScene));
    mScene.AddComponent<ReboundComponent>(new ReboundComponent(mScene));
    mScene.AddComponent<TeleportComponent>(new TeleportComponent(mScene));
    mScene.AddComponent<IndentComponent>(new IndentComponent(mScene));
    mScene.AddComponent<JumpComponent>(new JumpComponent(mScene));
    mScene.AddComponent<InputComponent>(new InputComponent(mScene));
    mScene.AddComponent<PlayerAnimationComponent>(new PlayerAnimationComponent(mScene));
    mScene.AddComponent<ObstacleAnimationComponent>(new ObstacleAnimationComponent(mScene));
    mScene.AddComponent<NpcInputComponent>(new NpcInputComponent(mScene));
    mScene.AddComponent<LineFillerComponent>(new LineFillerComponent(mScene));
    mScene.AddComponent<EntityLifetimeComponent>(new EntityLifetimeComponent(mScene));
    mScene.AddComponent<SpawnerComponent>(new SpawnerComponent(mScene));
    mScene.AddComponent<ReappearanceComponent>(new ReappearanceComponent(mScene));
    mScene.AddComponent<BlinkComponent>(new BlinkComponent(mScene));
    mScene.AddComponent<ProjectileComponent>(new ProjectileComponent(mScene));
    mScene.AddComponent<ProjectileSpawnerComponent>(new ProjectileSpawnerComponent(mScene));
    mScene.AddComponent<DirtTrailComponent>(new DirtTrailComponent(mScene));
    mScene.AddComponent<StepsSoundComponent>(new StepsSoundComponent(mScene));
    mScene.AddComponent<InteractiveTutorialComponent>(new InteractiveTutorialComponent(mScene));
    mScene.AddComponent<IndexComponent>(new IndexComponent(mScene));
    mScene.AddComponent<TutorialInputComponent>(new TutorialInputComponent(mScene));
    mScene.AddComponent<TutorialRevolutionComponent>(new TutorialRevolutionComponent(mScene));

    // Systems are added in a fixed sequence: blink, lifetime and spawning first, then input,
    // jumping, movement, physics and positioning, then kill, rebound and teleport, and finally
    // animation, sound and tutorial.
    mScene.AddSystem<BlinkSystem>(new BlinkSystem(mScene));
    mScene.AddSystem<EntityLifetimeSystem>(new EntityLifetimeSystem(mScene));
    mScene.AddSystem<SpawnerSystem>(new SpawnerSystem(mScene));
    mScene.AddSystem<ProjectileSpawnerSystem>(new ProjectileSpawnerSystem(mScene));
    mScene.AddSystem<ProjectileSystem>(new ProjectileSystem(mScene));
    mScene.AddSystem<InputSystem>(new InputSystem(mScene));
    mScene.AddSystem<NpcInputSystem>(new NpcInputSystem(mScene));
    mScene.AddSystem<JumpSystem>(new JumpSystem(mScene));
    mScene.AddSystem<MovementSystem>(new MovementSystem(mScene));
    mScene.AddSystem<PhysicsSystem>(new PhysicsSystem(mScene));
    mScene.AddSystem<IndentingSystem>(new IndentingSystem(mScene));
    mScene.AddSystem<FacingSystem>(new FacingSystem(mScene));
    mScene.AddSystem<LineFillerSystem>(new LineFillerSystem(mScene));
    mScene.AddSystem<PositioningSystem>(new PositioningSystem(mScene));
    mScene.AddSystem<ReappearanceSystem>(new ReappearanceSystem(mScene));
    mScene.AddSystem<KillSystem>(new KillSystem(mScene));
    mScene.AddSystem<ReboundSystem>(new ReboundSystem(mScene));
    mScene.AddSystem<TeleportSystem>(new TeleportSystem(mScene));
    mScene.AddSystem<PlayerAnimationSystem>(new PlayerAnimationSystem(mScene));
    mScene.AddSystem<ObstacleAnimationSystem>(new ObstacleAnimationSystem(mScene));
    mScene.AddSystem<DirtTrailSystem>(new DirtTrailSystem(mScene));
    mScene.AddSystem<StepsSoundSystem>(new StepsSoundSystem(mScene));
    // Only this system takes inspector objects, the tutorial label and the tap animation, besides
    // the scene.
    mScene.AddSystem<InteractiveTutorialSystem>(
                                                new InteractiveTutorialSystem(mScene, mTutorialLabel, mTapAnimation));
    mScene.AddSystem<TutorialSystem>(new TutorialSystem(mScene));
  }

  /// <summary>
  /// Every subsystem's Init receives the fully populated mScene; RvService is initialised first,
  /// after InitPsdk has set its implementation.
  /// </summary>
  private void InitSubsystems() {
    RvService.Instance.Init();
    mFactory.Init(mScene);
    mGameRunController.Init(mScene);
    mOffscreenTextureManager.Init();
    mHudView.Init(mScene);
    mGameRunView.Init(mScene);
    mPostGameRunScreen.Init(mScene);
    mNarrativeView.Init(mScene);
    mLevelTransition.Init(mScene);
    mLevelView.Init(mScene);
    // Runs after mOffscreenTextureManager.Init, so the texture comes from a manager that is
    // already initialised.
    mLevelView.SetOffscreenTexture(mOffscreenTextureManager.GetActiveTexture());
    mBackButtonHandler.Init(mScene);
    mAnalyticsController.Init(mScene);
    mTitleScreen.Init(mScene);
    mStatistics.Init(mScene);
    mSkinUnlockController.Init(mScene);
    mSocialAchievements.Init(mScene);
    mCoinsIndicator.Init(mScene);
    mMissionUnlockController.Init(mScene);
    mNativeCampaignController.Init(mScene);
    mReviveState.Init(mScene);
    mMissionHolder.Init(mScene);
    mSkipLevelController.Init(mScene);
    mStarterPack.Init(mScene);
  }

  /// <summary>
  /// Play starts ProfileState.CurrentLevel as a new regular challenge, game over returns to the
  /// title screen, the post-run screen restarts the current level in the mode it passes, and the
  /// level select and skin buttons push their game states. The PostGameRunScreen, IapService and
  /// ButtonPanel events are static, so these handlers attach to the class and not to an instance.
  /// </summary>
  private void WireSubsystems() {
    mTitleScreen.OnPlayButtonClicked += () => {
        mGameRunController.StartLevel(ProfileState.CurrentLevel, LevelMode.New, ChallengeType.Regular);
    };

    mGameRunController.OnGameOver += () => {
      TitleScreen.StartTitleScreen();
    };

    PostGameRunScreen.OnStartLevelButtonClicked += (LevelMode levelMode) => {
        mGameRunController.StartLevel(ProfileState.CurrentLevel, levelMode, ChallengeType.Regular);
    };

    IapService.OnRestoreSuccessful += () => {
      PopupManager.Instance.OpenPopup(Popup.RestoreSuccessful);
    };

    mTitleScreen.OnLevelSelectButtonClicked += () => {
      GameStateManager.PushState(GameState.LevelSelection);
    };

    PostGameRunScreen.OnLevelSelectButtonClicked += () => {
      GameStateManager.PushState(GameState.LevelSelection);
    };

    ButtonPanel.OnSkinClicked += () => {
      GameStateManager.PushState(GameState.SkinSelection);
    };
  }

  /// <summary>
  /// Each settings file is read through FileService and parsed with JsonUtility into the options
  /// type that its config singleton takes through SetAbOptions.
  /// </summary>
  private void ApplyConfigs() {
    var reviveOptions = JsonUtility.FromJson<ReviveOptions>(FileService.ReadFile("revive_settings"));
    ReviveConfig.Instance.SetAbOptions(reviveOptions);

    var coinOptions = JsonUtility.FromJson<CoinOptions>(FileService.ReadFile("coin_settings"));
    CoinConfig.Instance.SetAbOptions(coinOptions);

    var missionOptions = JsonUtility.FromJson<MissionOptions>(FileService.ReadFile("mission_settings"));
    MissionConfig.Instance.SetAbOptions(missionOptions);
  }

  /// <summary>
  /// Asks PSDK analytics for the engagement decision up to 20 times, one second apart, and stops as
  /// soon as a request is accepted; the answer itself arrives later through
  /// OnEngagementInfoAvailable. If all 20 attempts return false, about 20 seconds pass and only an
  /// error is logged.
  /// </summary>
  IEnumerator RequestAbGroups() {
    for (int i = 0; i < 20; i++) {
      if (PSDKMgr.Instance.GetAnalyticsService().RequestEngagement(DECISION_POINT, new Dictionary<string, object>())) {
        yield break;
      }

      yield return new WaitForSeconds(1.0f);
    }
    Debug.LogError("Dana == RequestEngagement failed");
  }

  private void OnEngagementInfoAvailable(string decisionPoint, Dictionary<string, object> response) {
    switch (decisionPoint) {
      case DECISION_POINT:
        ProcessDecisionPoint(response);
        break;
    }
  }

  /// <summary>
  /// Picks the mission A/B option from the engagement response and logs it with a status flag. A
  /// missing parameters, eventParams or responseVariantName key falls to the outer catch, which
  /// picks the option named default and logs flag 1. A parameters value that is not a dictionary
  /// becomes null and fails only at the inner lookup, so it takes the inner fallback, which uses
  /// the response's variant name.
  /// </summary>
  private void ProcessDecisionPoint(Dictionary<string, object> response) {
    try {
      var parameters = response["parameters"] as Dictionary<string, object>;
      var eventParams = response["eventParams"] as Dictionary<string, object>;
      var responseVariantName = eventParams["responseVariantName"] as string;

      int timedOut = 0;
      try {
        // Unboxing throws when the key is missing or the value is not a bool; the catch below
        // treats both as 0, and a cached response gives 1.
        var isCachedResponse = (bool)response["isCachedResponse"];
        if (isCachedResponse) {
          timedOut = 1;
        } else {
          timedOut = 0;
        }
      } catch (Exception) {
        timedOut = 0;
      }

      try {
        var normerixVersion = parameters["normerixVersion"] as string;
        // On success the logged variant name is read back from MissionConfig, not taken from the
        // response.
        MissionConfig.Instance.UseOptionId(normerixVersion, responseVariantName);
        mAnalyticsController.LogEngageResponseStatus(timedOut, MissionConfig.Instance.GetVariantName());
      } catch (Exception) {
        SetDefaultABOption(responseVariantName);
        mAnalyticsController.LogEngageResponseStatus(timedOut, MissionConfig.Instance.GetVariantName());
      }
    } catch (Exception) {
      // Reached only when the response shape is unusable; flag 1 is logged whatever
      // isCachedResponse holds.
      SetDefaultABOption("default");
      mAnalyticsController.LogEngageResponseStatus(1, MissionConfig.Instance.GetVariantName());
    }
  }

  void SetDefaultABOption(string variantName) {
    MissionConfig.Instance.UseDefaultOption(variantName);
  }

  /// <summary>
  /// Setup must succeed before anything else here; if it fails, no PSDK events, service
  /// implementations, button handlers or back-button handler are registered. Handlers are attached
  /// before AppIsReady, then each game-facing service facade gets its PSDK-backed implementation.
  /// </summary>
  void InitPsdk() {
    if (!PSDKMgr.Instance.Setup(null, null)) {
      Debug.LogError("PSDK failed to initialize.");
      return;
    }

    PsdkEventSystem.Instance.onPsdkReady += OnPsdkReady;
    PsdkEventSystem.Instance.onResumeEvent += OnResumeEvent;
    PsdkEventSystem.Instance.pauseGameMusicEvent += OnPauseGameMusicEvent;
    PsdkEventSystem.Instance.onLocationLoadedEvent += OnLocationLoaded;
    PsdkEventSystem.Instance.onShownEvent += OnLocationShown;
    PsdkEventSystem.Instance.onClosedEvent += OnLocationClosedEvent;
    PsdkEventSystem.Instance.OnRequestEngagementCompleteEvent += OnEngagementInfoAvailable;
    PsdkEventSystem.Instance.onConfigurationLoaded += OnConfigurationLoaded;
    PsdkEventSystem.Instance.onRewardedAdIsReadyEvent += OnRewardedAdIsReadyEvent;
    PsdkEventSystem.Instance.onRewardedAdIsNotReadyEvent += OnRewardedAdIsNotReadyEvent;

    PSDKMgr.Instance.GetAppLifecycleManager().SetConfigParams(300, 3600, 10);

    PSDKMgr.Instance.GetBilling().InitBilling();
    PSDKMgr.Instance.GetSocial().Init();

    PSDKMgr.Instance.AppIsReady();

    RvService.Instance.SetServiceImplementation(new PsdkRvService());
    InterstitialService.SetServiceImplementation(new PsdkInterstitialService());
    AnalyticsService.SetServiceImplementation(new PsdkAnalyticsService());
    IapService.SetServiceImplementation(new PsdkIapService());
    GpgsLoginService.SetServiceImplementation(new PsdkGpgsLoginService());
    SocialAchievementsService.SetServiceImplementation(new PsdkSocialAchievementsService());
    NativeCampaignService.SetServiceImplementation(new PsdkNativeCampaignService());

    // Wins in regular levels are posted as leaderboard scores in OnLevelSuccessful.
    mGameRunController.OnLevelSuccessful += OnLevelSuccessful;

    ButtonPanel.OnSocialClicked += OnSocialButtonClicked;
    ButtonPanel.OnRateUsClicked += ShowRateUs;
    ButtonPanel.OnMoreAppsClicked += ShowMoreApps;
    mMenuPopup.OnRateUsButtonClicked += ShowRateUs;
    RateUsPopup.OnRateUsButtonClicked += ShowRateUs;
    mMenuPopup.OnPrivacySettingsClicked += ShowPrivacySettings;

    // The back-button handler returns whatever PSDK's OnBackPressed reports.
    BackButtonHandler.ExternalBackButtonHandler = () => {
        return PSDKMgr.Instance.OnBackPressed();
    };
  }

  /// <summary>
  /// The A/B request starts from the first configuration-loaded event only; later events return at
  /// once.
  /// </summary>
  void OnConfigurationLoaded() {
    if (mHasRequestedAbGroups) {
      return;
    }

    mHasRequestedAbGroups = true;
    StartCoroutine(RequestAbGroups());
  }

  /// <summary>
  /// The menu shows either a privacy policy entry or a privacy settings entry, as the consent
  /// service decides; then banners are shown and the session start location is reported and shown.
  /// </summary>
  void OnPsdkReady() {
    mMenuPopup.SetPrivacyMode(PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption()
                                                  ? PrivacyMode.PrivacyPolicy
                                                  : PrivacyMode.PrivacySettings);
    PSDKMgr.Instance.GetBannersService().Show();
    ShowLocation(SESSION_START);
  }

  /// <summary>
  /// Each resume tells PSDK again that the app is ready, as at startup.
  /// </summary>
  void OnResumeEvent(AppLifeCycleResumeState resumeState) {
    PSDKMgr.Instance.AppIsReady();
  }

  /// <summary>
  /// A session start location is shown as soon as it finishes loading; other loaded locations are
  /// left alone.
  /// </summary>
  void OnLocationLoaded(string location, long attributes) {
    if (location == SESSION_START) {
      ShowLocation(SESSION_START);
    }
  }

  /// <summary>
  /// Only the session start location pauses the run; OnLocationClosedEvent resumes it.
  /// </summary>
  void OnLocationShown(string location, long attributes) {
    if (location == SESSION_START) {
      mGameRunController.Pause();
    }
  }

  /// <summary>
  /// Banners are shown again after any location closes, but only the session start location resumes
  /// the run, matching the pause in OnLocationShown.
  /// </summary>
  void OnLocationClosedEvent(string location, long attributes) {
    PSDKMgr.Instance.GetBannersService().Show();
    if (location == SESSION_START) {
      mGameRunController.Resume();
    }
  }

  /// <summary>
  /// Both the ready and not-ready events only notify RvService and pass no availability value.
  /// </summary>
  void OnRewardedAdIsReadyEvent() {
    RvService.Instance.NotifyRvAvailabilityChanged();
  }
  
  void OnRewardedAdIsNotReadyEvent() {
    RvService.Instance.NotifyRvAvailabilityChanged();
  }

  /// <summary>
  /// Only regular challenges post a score, and the score is the level number counted from one:
  /// levelIndex 0 posts 1 and levelIndex 9 posts 10.
  /// </summary>
  void OnLevelSuccessful(ChallengeType challengeType, int levelIndex) {
    if (challengeType == ChallengeType.Regular) {
      PSDKMgr.Instance.GetSocial().SetPlayerScore("YOUR_LEADERBOARD_ID", levelIndex + 1);
    }
  }

  void OnSocialButtonClicked() {
    PSDKMgr.Instance.GetSocial().ShowLeaderboard();
  }

  /// <summary>
  /// Reports the location before showing it; session start and more apps both go through here.
  /// </summary>
  void ShowLocation(string location) {
    var locationService = PSDKMgr.Instance.GetLocationManagerService();
    locationService.ReportLocation(location);
    locationService.Show(location);
  }

  /// <summary>
  /// The PSDK music pause maps to AudioPlayer mute, which silences music and sounds whatever the
  /// user's settings say.
  /// </summary>
  void OnPauseGameMusicEvent(bool isMute) {
    if (isMute) {
      AudioPlayer.Instance.Mute();
    } else {
      AudioPlayer.Instance.Unmute();
    }
  }

  /// <summary>
  /// Shared by the button panel, the menu popup and the rate-us popup. Offline, only the
  /// no-internet popup opens and no rating is marked; online, the rating is marked as given before
  /// PSDK's rate dialog is shown.
  /// </summary>
  void ShowRateUs() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			PopupManager.Instance.OpenPopup(Popup.NoInternet);
		}
		else {
			RateUsState.MarkRateGiven();
			PSDKMgr.Instance.GetRateUs().Show(false);
		}
  }

  void ShowMoreApps() {
    ShowLocation(MORE_APPS);
  }

  void ShowPrivacySettings() {
    PSDKMgr.Instance.GetConsentService().ShowPrivacySettings();
  }
}
