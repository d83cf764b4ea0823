/*
 * Drives one level run on top of an entity scene. Init fetches scene objects and hooks jump,
 * teleport, kill, progress and interaction events. StartLevel then builds the level, sometimes
 * after a pre-level interstitial, and switches the game to InGame. Update steps the whole scene
 * only while no popup, pause, interaction wait or revive countdown is active. Completion freezes
 * the level, fades obstacles and passes the result to a run outcome handler. A death freezes
 * hazards, waits for an animation-complete signal, and lets the outcome handler choose between
 * stopping and reviving; a revive rebuilds the level from the saved player position behind a
 * three-second countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Normerix;
using UnityEngine.UI;

public class GameRunController : MonoBehaviour
{
  public event Action<LevelMode, ChallengeType> OnLevelStarted;
  public event Action OnGameOver;
  public event Action<ChallengeType, Int32> OnLevelSuccessful;
  public event Action OnGameCancelled;

  [SerializeField]
  private Text mCountdownLabel = null;
  [SerializeField]
  private StandardRunOutcomeHandler mStandardRunOutcomeHandler = null;

  private LevelProgress mLevelProgress;
  private LevelColors mLevelColors;
  private LevelShape mLevelShape;
  private InteractionPointNotifier mInteractionPointNotifier;
  private Scene mScene;
  /// <summary>
  /// Handler for the current run, chosen by the public StartLevel; it is the serialized standard
  /// handler when none is passed.
  /// </summary>
  private RunOutcomeHandler mRunOutcomeHandler;
  /// <summary>
  /// Player position and run direction captured at the moment of death and reused to place the
  /// player on revive.
  /// </summary>
  private PlayerInfo mLastPlayerInfo;
  private ChallengeType mLastChallengeType;
  private Int32 mLastPlayedLevelIndex;
  /// <summary>
  /// This flag and the three below are the conditions under which Update freezes the scene.
  /// </summary>
  private Boolean mArePopupsOpen;
  /// <summary>
  /// Set when the player reaches an interaction point. While it is set, only the input, tutorial
  /// and step-sound systems keep running.
  /// </summary>
  private Boolean mIsAwaitingUserInteraction;
  private Boolean mIsCountingDownForRevive;
  private Boolean mIsPaused;


  public void Pause()
  {
    mIsPaused = true;
  }


  public void Resume()
  {
    mIsPaused = false;
  }


  /// <summary>
  /// Must run before the first Update or OnDestroy, since both use mScene and the objects fetched
  /// here.
  /// </summary>
  public void Init(Scene scene)
  {
    mScene = scene;
    mLevelProgress = scene.GetObject<LevelProgress>();
    mLevelColors = scene.GetObject<LevelColors>();
    mLevelShape = scene.GetObject<LevelShape>();
    mInteractionPointNotifier = scene.GetObject<InteractionPointNotifier>();

    JumpSystem jumpSystem = mScene.GetSystem<JumpSystem>();
    jumpSystem.OnJump += OnEntityJumped;
    jumpSystem.OnGrounded += OnEntityGrounded;
    TeleportSystem teleportSystem = mScene.GetSystem<TeleportSystem>();
    teleportSystem.OnTeleportationStart += OnTeleportationStart;
    teleportSystem.OnTeleportationFinish += OnTeleportationFinish;
    mLevelProgress.OnComplete += OnLevelComplete;
    mInteractionPointNotifier.OnInteractionPointReached += OnInteractionPointReached;
    mInteractionPointNotifier.OnUserInteractionCompleted += OnUserInteractionCompleted;
    mScene.GetSystem<KillSystem>().OnPlayerKilled += OnPlayerKilled;

    mStandardRunOutcomeHandler.Init(scene);
  }


  private void OnDestroy()
  {
    mLevelProgress.OnComplete -= OnLevelComplete;

    JumpSystem jumpSystem = mScene.GetSystem<JumpSystem>();
    jumpSystem.OnJump -= OnEntityJumped;
    jumpSystem.OnGrounded -= OnEntityGrounded;
    TeleportSystem teleportSystem = mScene.GetSystem<TeleportSystem>();
    teleportSystem.OnTeleportationStart -= OnTeleportationStart;
    teleportSystem.OnTeleportationFinish -= OnTeleportationFinish;
    mInteractionPointNotifier.OnInteractionPointReached -= OnInteractionPointReached;
    mInteractionPointNotifier.OnUserInteractionCompleted -= OnUserInteractionCompleted;
    mScene.GetSystem<KillSystem>().OnPlayerKilled -= OnPlayerKilled;
    // These subscriptions are made in Awake, not Init, but are removed here together with the
    // scene ones.
    PopupManager.Instance.OnPopupOpened -= OnPopupOpened;
    PopupManager.Instance.OnAllPopupsClosed -= OnAllPopupsClosed;
  }


  public void StartLevel(Int32 levelIndex, LevelMode levelMode, ChallengeType challengeType, RunOutcomeHandler runOutcomeHandler = null)
  {
    // A null handler means the standard one.
    mRunOutcomeHandler = runOutcomeHandler ?? mStandardRunOutcomeHandler;
    StartLevel(levelIndex, levelMode, challengeType, PlayerInfo.CreatePlayerInfo());
  }


  private void StartLevel(Int32 levelIndex, LevelMode levelMode, ChallengeType challengeType, PlayerInfo playerInfo)
  {
    mLastChallengeType = challengeType;
    InterstitialCallback callback = new InterstitialCallback(() => StartLevelImpl(levelIndex, levelMode, challengeType, playerInfo));
    // Only new levels show the pre-level interstitial first; every other mode starts at once
    // through the same callback.
    if (levelMode == LevelMode.New) {
      InterstitialService.Instance.ShowInterstitial("preLevel", callback);
    } else {
      callback.Invoke();
    }
  }


  private void StartLevelImpl(Int32 levelIndex, LevelMode levelMode, ChallengeType challengeType, PlayerInfo playerInfo)
  {
    mLastPlayedLevelIndex = levelIndex;
    mIsAwaitingUserInteraction = false;
    mIsCountingDownForRevive = false;
    mIsPaused = false;
    // Revive modes keep the revive state and skip ResetLevel, so level progress carries over.
    // ResetLevel destroys all entities and resets LevelProgress.
    if (levelMode != LevelMode.Revive && levelMode != LevelMode.CoinsRevive) {
      ReviveState.Instance.Reset();
      ResetLevel();
    }
    InitializeLevel(levelIndex, playerInfo);
    NotifyLevelStarted(levelMode, challengeType);
    GameStateManager.SetState(GameState.InGame);
  }


  /// <summary>
  /// Cancels the run. It stops every coroutine (fade, outcome wait, revive countdown) and destroys
  /// all entities. It also drops any pending death-animation subscription so a later animation
  /// cannot resume a cancelled run.
  /// </summary>
  public void StopLevel()
  {
    mIsAwaitingUserInteraction = false;
    mIsCountingDownForRevive = false;
    mCountdownLabel.enabled = false;

    StopAllCoroutines();
    mScene.GetEntityManager().DestroyAllEntities();

    AnimationCompletionEvent.OnAnimationComplete -= OnAnimationComplete;
    NotifyLevelCancelled();
  }


  private void PrepareLevelShape(Int32 levelIndex)
  {
    LevelInfo levelInfo = LevelData.Instance.GetLevelInfo(levelIndex);
    mLevelShape.SetRadius(levelInfo.radius);
    mLevelColors.SetColors(levelInfo.GetShapeColor(0), levelInfo.GetShapeColor(1), levelInfo.GetShadowColor());
  }


  private void Awake()
  {
    PopupManager.Instance.OnPopupOpened += OnPopupOpened;
    PopupManager.Instance.OnAllPopupsClosed += OnAllPopupsClosed;
  }


  private void InitializeLevel(Int32 levelIndex, PlayerInfo playerInfo)
  {
    Music music = LevelData.Instance.GetLevelDefinition(ProfileState.CurrentLevel).GetMusic();
    // The Music enum value is cast to an index into the music clip array, so the array order must
    // follow the enum.
    AudioPlayer.Instance.PlayMusic(AudioClips.Instance.Music[(Int32) music], PlayMode.Looped);
    PrepareLevelShape(levelIndex);
    new LevelBuilder(levelIndex, LevelData.Instance, mScene).BuildLevel(playerInfo);
  }


  /// <summary>
  /// Converts degrees to radians and pairs the result with the shape radius as (angle, radius).
  /// </summary>
  private Vector2 PositionFromAngle(Single angle)
  {
    return new Vector2(angle * Mathf.Deg2Rad, mLevelShape.Radius);
  }


  private void OnEntityJumped(Entity entity)
  {
    PlayerComponent playerComponent = mScene.GetComponent<PlayerComponent>();
    // An entity counts as the player when it owns a PlayerComponent; any other jumping entity
    // plays the ball sound.
    if (playerComponent.GetComponentIndexOptional(entity).IsValid())
    {
      AudioPlayer.Instance.PlaySound(AudioClips.Instance.Jump);
      AudioPlayer.Instance.PlaySound(AudioClips.Instance.JumpVoice);
    }
    else 
    {
      AudioPlayer.Instance.PlaySound(AudioClips.Instance.JumpingBall);
    }
  }


  private void OnEntityGrounded(Entity entity)
  {
    PlayerComponent playerComponent = mScene.GetComponent<PlayerComponent>();
    if (playerComponent.GetComponentIndexOptional(entity).IsValid())
    {
      AudioPlayer.Instance.PlaySound(AudioClips.Instance.Grounding);
    }
  }


  private void OnTeleportationStart(Entity teleportEntity)
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.TeleportEnter);
  }


  private void OnTeleportationFinish(Entity teleportEntity)
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.TeleportExit);
  }


  private void Update()
  {
    // While frozen, step sounds still advance. During an interaction wait, input and the tutorial
    // also run so the player can complete the interaction.
    if (mArePopupsOpen || mIsAwaitingUserInteraction || mIsPaused || mIsCountingDownForRevive)
    {
      mScene.GetSystem<StepsSoundSystem>().RunFrame();
      if (mIsAwaitingUserInteraction)
      {
        mScene.GetSystem<InputSystem>().RunFrame();
        mScene.GetSystem<InteractiveTutorialSystem>().RunFrame();
      }
      return;
    }

    mScene.RunFrame();
  }


  private void OnInteractionPointReached()
  {
    mIsAwaitingUserInteraction = true;
  }


  private void OnUserInteractionCompleted()
  {
    mIsAwaitingUserInteraction = false;
  }


  private void OnLevelComplete()
  {
    PlayerComponent playerComponent = mScene.GetComponent<PlayerComponent>();
    // With no player component there is nothing to finish, so completion is ignored.
    if (playerComponent.GetComponentCount().Id == 0)
    {
      return;
    }

    NotifyLevelSuccessful();

    // The player is taken to be the owner at component index 0. Removing its input ends control
    // before the level freezes.
    Entity entity = playerComponent.GetOwner(new PlayerComponent.Index(0));

    InputComponent inputComponent = mScene.GetComponent<InputComponent>();
    inputComponent.DestroyComponent(entity);

    StopAllMovement();
    StartCoroutine(FadeObstaclesAway());
    StartCoroutine(WaitAndHandleSuccessfulOutcome());
  }

  private IEnumerator WaitAndHandleSuccessfulOutcome()
  {
    yield return new WaitForSeconds(1.0f);
    // Evaluated after the one-second wait. With 20 levels, for example, the game counts as
    // completed when the profile's current level is 19 or higher.
    Boolean isGameCompleted = ProfileState.CurrentLevel >= LevelData.Instance.LevelCount - 1;
    // Order of events: the outcome handler finishes, then the post-level interstitial closes, then
    // the level resets and, only after the last level, OnGameOver is raised.
    mRunOutcomeHandler.OnRunSuccessful(mLastPlayedLevelIndex, () => {
      InterstitialService.Instance.ShowInterstitial("postLevel", new InterstitialCallback(() => {
        ResetLevel();
        if (isGameCompleted) {
          NotifyGameOver();
        }
      }));
    });
  }


  /// <summary>
  /// Components not listed here, such as positions, physics and the player, are kept, so entities
  /// stay where they stopped.
  /// </summary>
  private void StopAllMovement()
  {
    DestroyAllComponentsOfType<MovementComponent>();
    DestroyAllComponentsOfType<SpawnerComponent>();
    DestroyAllComponentsOfType<ProjectileSpawnerComponent>();
    DestroyAllComponentsOfType<ProjectileComponent>();
    DestroyAllComponentsOfType<NpcInputComponent>();
    DestroyAllComponentsOfType<EntityLifetimeComponent>();
    DestroyAllComponentsOfType<KillComponent>();
    DestroyAllComponentsOfType<ReappearanceComponent>();
    DestroyAllComponentsOfType<ReboundComponent>();
    DestroyAllComponentsOfType<TeleportComponent>();
    DestroyAllComponentsOfType<IndentComponent>();
  }


  private void DestroyAllComponentsOfType<T>() where T : ComponentManager<T>
  {
    // Owners are collected before any removal, because destroying during the index loop could
    // change the count and which owner sits at each index.
    List<Entity> entities = new List<Entity>();
    T componentManager = mScene.GetComponent<T>();
    for (Int32 i = 0; i < componentManager.GetComponentCount().Id; ++i)
    {
      entities.Add(componentManager.GetOwner(new ComponentManager<T>.Index(i)));
    }
    foreach (Entity entity in entities)
    {
      componentManager.DestroyComponent(entity);
    }
  }


  private IEnumerator FadeObstaclesAway()
  {
    List<SpriteRenderer> spritesToFade = new List<SpriteRenderer>();
    PlayerComponent playerComponent = mScene.GetComponent<PlayerComponent>();
    PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
    for (Int32 i = 0; i < positionComponent.GetComponentCount().Id; ++i)
    {
      PositionComponent.Index positionIndex = new PositionComponent.Index(i);
      Entity entity = positionComponent.GetOwner(positionIndex);
      // The player is skipped so only obstacles fade.
      if (playerComponent.GetComponentIndexOptional(entity).IsValid())
      {
        continue;
      }

      SpriteRenderer[] sprites = positionComponent.mTransforms[positionIndex.Id].GetComponentsInChildren<SpriteRenderer>();
      foreach (SpriteRenderer sprite in sprites)
      {
        spritesToFade.Add(sprite);
      }
    }

    Single alpha = 1.0f;
    // Alpha falls by the frame's elapsed time, so the fade lasts about one second; at 60 fps that
    // is about 60 frames.
    while (alpha > 0)
    {
      alpha = Mathf.Max(0, alpha - Time.deltaTime);
      foreach (SpriteRenderer spriteToFade in spritesToFade)
      {
        Color newColor = spriteToFade.color;
        newColor.a = alpha;
        spriteToFade.color = newColor;
      }
      yield return new WaitForEndOfFrame();
    }
  }


  private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo)
  {
    // The snapshot must come first, because GetPlayerInfo reads the player's position and velocity
    // before they are altered below.
    mLastPlayerInfo = GetPlayerInfo();
    DestroyAllComponentsOfType<KillComponent>();
    DestroyAllComponentsOfType<ReappearanceComponent>();
    DestroyAllComponentsOfType<ProjectileSpawnerComponent>();
    DestroyAllComponentsOfType<SpawnerComponent>();
    DestroyAllComponentsOfType<TeleportComponent>();
    DestroyAllComponentsOfType<IndentComponent>();

    InputComponent inputComponent = mScene.GetComponent<InputComponent>();
    inputComponent.DestroyComponent(playerDeathInfo.playerEntity);
    LineFillerComponent lineFillerComponent = mScene.GetComponent<LineFillerComponent>();
    lineFillerComponent.DestroyComponent(playerDeathInfo.playerEntity);

    MovementComponent movementComponent = mScene.GetComponent<MovementComponent>();
    MovementComponent.Index movementIndex = movementComponent.GetComponentIndex(playerDeathInfo.playerEntity);
    movementComponent.mPerimeterVelocities[movementIndex.Id] = 0;

    PhysicsComponent physicsComponent = mScene.GetComponent<PhysicsComponent>();
    PhysicsComponent.Index physicsIndex = physicsComponent.GetComponentIndex(playerDeathInfo.playerEntity);
    // Downward speed is cleared but upward speed is kept. For example, -3 becomes 0 and 2 stays 2.
    physicsComponent.mVerticalVelocities[physicsIndex.Id] = Mathf.Max(physicsComponent.mVerticalVelocities[physicsIndex.Id], 0);

    if (Settings.IsVibrationEnabled) {
      Handheld.Vibrate();
    }
    AudioPlayer.Instance.PlayMusic(AudioClips.Instance.DeathMusic, PlayMode.Looped);
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.Death);
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.DeathVoice);
    // The rest of death handling waits for the death animation to signal completion.
    AnimationCompletionEvent.OnAnimationComplete += OnAnimationComplete;
  }


private void OnAnimationComplete()
  {
    // Unsubscribing first means one death resumes handling at most once.
    AnimationCompletionEvent.OnAnimationComplete -= OnAnimationComplete;
    StartCoroutine(HandlePlayerKilled());
  }


  private IEnumerator HandlePlayerKilled()
  {
    yield return new WaitForSeconds(0.1f);

    // Everything stops moving before the outcome handler is asked for a ReviveResult.
    StopAllMovement();
    ReviveState.Instance.RequestRevive();
    mRunOutcomeHandler.OnRunFailed(mLastPlayedLevelIndex, (ReviveResult reviveResult) => {
      switch (reviveResult) {
        case ReviveResult.Stop: {
          InterstitialService.Instance.ShowInterstitial("fail", () => {
            ResetLevel();
          });
          break;
        }
        case ReviveResult.Revive: {
          Revive(LevelMode.Revive);
          break;
        }
        case ReviveResult.CoinsRevive: {
          Revive(LevelMode.CoinsRevive);
          break;
        }
      }
    });
  }


  private void Revive(LevelMode levelMode)
  {
    mScene.GetEntityManager().DestroyAllEntities();
    StartCoroutine(CountdownAndRevive(levelMode));
  }


  private IEnumerator CountdownAndRevive(LevelMode levelMode)
  {
    // The saved PlayerInfo places the player. Revive modes skip both the interstitial and the
    // reset. One RunFrame shows the rebuilt level before the countdown flag freezes it for 3, 2, 1
    // seconds.
    StartLevel(mLastPlayedLevelIndex, levelMode, mLastChallengeType, mLastPlayerInfo);
    mScene.RunFrame();
    mIsCountingDownForRevive = true;

    mCountdownLabel.enabled = true;
    for (Int32 count = 3; count > 0; --count)
    {
      mCountdownLabel.text = count.ToString();
      yield return new WaitForSeconds(1.0f);
    }
    mIsCountingDownForRevive = false;

    mCountdownLabel.enabled = false;
  }


  private PlayerInfo GetPlayerInfo()
  {
    PlayerInfo playerInfo = PlayerInfo.CreatePlayerInfo();

    PlayerComponent playerComponent = mScene.GetComponent<PlayerComponent>();
    // Reads the player at component index 0. Positive perimeter velocity counts as clockwise; zero
    // or negative counts as counter-clockwise.
    Entity playerEntity = playerComponent.GetOwner(new PlayerComponent.Index(0));

    PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
    PositionComponent.Index positionIndex = positionComponent.GetComponentIndex(playerEntity);
    playerInfo.position = positionComponent.mPositions[positionIndex.Id].x;

    MovementComponent movementComponent = mScene.GetComponent<MovementComponent>();
    MovementComponent.Index movementIndex = movementComponent.GetComponentIndex(playerEntity);
    playerInfo.runDirection = movementComponent.mPerimeterVelocities[movementIndex.Id] > 0 ? PlayerRunDirection.Clockwise : PlayerRunDirection.CounterClockwise;

    return playerInfo;
  }


  private void ResetLevel()
  {
    mScene.GetEntityManager().DestroyAllEntities();
    mScene.GetObject<LevelProgress>().Reset();
  }


  private void OnPopupOpened(Popup popup)
  {
    // Any opened popup sets the flag; only the all-closed event clears it.
    mArePopupsOpen = true;
  }


  private void OnAllPopupsClosed()
  {
    mArePopupsOpen = false;
  }


  private void NotifyLevelStarted(LevelMode levelMode, ChallengeType challengeType)
  {
    if (OnLevelStarted != null)
    {
      OnLevelStarted(levelMode, challengeType);
    }
  }


  private void NotifyGameOver()
  {
    if (OnGameOver != null)
    {
      OnGameOver();
    }
  }


  private void NotifyLevelSuccessful()
  {
    if (OnLevelSuccessful != null)
    {
      OnLevelSuccessful(mLastChallengeType, mLastPlayedLevelIndex);
    }
  }


  private void NotifyLevelCancelled()
  {
    // The outcome handler is told before the cancellation listeners.
    mRunOutcomeHandler.OnRunCancelled(mLastPlayedLevelIndex);
    if (OnGameCancelled != null)
    {
      OnGameCancelled();
    }
  }
}
