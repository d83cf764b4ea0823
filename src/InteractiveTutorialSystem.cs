/*
 * Runs a state-driven tutorial on the scene's first tutorial component. Each frame RunFrame calls
 * the handler for the current state, then turns the component's scripted input window into a jump
 * request on the player. The handlers teach a tap jump over one obstacle, then a tap-and-hold jump
 * over an enlarged one, then prompt the player to complete the circle. While a hint waits for
 * input, they show the label and tap animation and remove the player's InputComponent. Position x
 * values act as angles around a circle. Level start restarts the sequence, and cancelling the game
 * or the player's death sets Finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InteractiveTutorialSystem : Processor
{
    /// <summary>
    /// Raised as the tap, tap-and-hold and complete-the-circle steps begin, carrying a 1-based step
    /// number, the step's name and the current fill score.
    /// </summary>
    public event Action<TutorialStepInfo> OnTutorialStepReached;

    private delegate void StateHandler();

    private const string TAP_TO_JUMP_MESSAGE = "TAP TO JUMP";
    private const string TAP_AND_HOLD_MESSAGE = "TAP AND HOLD TO JUMP HIGHER";
    private const string COMPLETE_THE_CIRCLE_MESSAGE = "COMPLETE THE CIRCLE";
    /// <summary>
    /// Indexed by (int)StepId, so entries must stay in the enum's order.
    /// </summary>
    private readonly string[] STEP_NAMES =
    {
        "tap_to_jump",
        "tap_longer_to_jump_higher",
        "complete_the_circle"
    };
    enum StepId
    {
        TapToJump,
        TapLongerToJumpHigher,
        CompleteTheCircle
    }

    /// <summary>
    /// RunFrame indexes this array by (int)InteractiveTutorialComponent.State, so its order must
    /// match the numeric order of that enum's values. A new state needs its handler at the same
    /// position.
    /// </summary>
    StateHandler[] mStateHandlers;
    GameRunController mGameRunController;
    InteractionPointNotifier mInteractionPointNotifier;
    LevelProgress mLevelProgress;
    InteractiveTutorialComponent mInteractiveTutorialComponent;
    PositionComponent mPositionComponent;
    PhysicsComponent mPhysicsComponent;
    PlayerComponent mPlayerComponent;
    KillComponent mKillComponent;
    ReappearanceComponent mReappearanceComponent;
    SpawnerComponent mSpawnerComponent;
    EntityDefinitionComponent mEntityDefinitionComponent;
    InputComponent mInputComponent;
    JumpComponent mJumpComponent;
    KillSystem mKillSystem;
    Text mLabel;
    GameObject mTapAnimation;

    /// <summary>
    /// Resolves every collaborator from the scene once and subscribes to level start, game cancel
    /// and player death. OnDestroy removes exactly these three subscriptions.
    /// </summary>
    public InteractiveTutorialSystem(Scene scene, Text label, GameObject tapAnimation)
    {
        mLabel = label;
        mTapAnimation = tapAnimation;

        mGameRunController = scene.GetObject<GameRunController>();
        mInteractionPointNotifier = scene.GetObject<InteractionPointNotifier>();
        mLevelProgress = scene.GetObject<LevelProgress>();
        mInteractiveTutorialComponent = scene.GetComponent<InteractiveTutorialComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mKillComponent = scene.GetComponent<KillComponent>();
        mReappearanceComponent = scene.GetComponent<ReappearanceComponent>();
        mSpawnerComponent = scene.GetComponent<SpawnerComponent>();
        mEntityDefinitionComponent = scene.GetComponent<EntityDefinitionComponent>();
        mInputComponent = scene.GetComponent<InputComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();
        mKillSystem = scene.GetSystem<KillSystem>();

        mStateHandlers = new StateHandler[]
        {
            HandleWaitAndShowTapMessageState,
            HandleFreezeBeforeObstacleState,
            HandleWaitForTapState,
            HandleWaitForObstacleToDisappearState,
            HandleFreezeBeforeLargeObstacleState,
            HandleWaitAndShowLongTapMessageState,
            HandleWaitForLongTapState,
            HandleWaitForHighJumpCompletion,
            HandleInterruptedHighJump,
            HandleWaitForLargeObstacleToDisappearState,
            HandleWaitForTouchRelease,
            HandleWaitForTapAfterObstacleDisappearanceState,
            HandleFinishedState
        };

        mGameRunController.OnLevelStarted += OnLevelStarted;
        mGameRunController.OnGameCancelled += OnGameCancelled;
        mKillSystem.OnPlayerKilled += OnPlayerKilled;
    }

    public override void OnDestroy()
    {
        mGameRunController.OnLevelStarted -= OnLevelStarted;
        mGameRunController.OnGameCancelled -= OnGameCancelled;
        mKillSystem.OnPlayerKilled -= OnPlayerKilled;
    }

    public override void RunFrame()
    {
        // With no tutorial component there is nothing to drive, so neither the state handlers nor
        // the jump flag are touched.
        if (mInteractiveTutorialComponent.GetComponentCount().Id == 0)
        {
            return;
        }

        var tutorialIndex = new ComponentManager<InteractiveTutorialComponent>.Index(0);
        var state = mInteractiveTutorialComponent.mStates[tutorialIndex.Id];

        // Runs before the jump logic below, so that logic reads the window as the handler has just
        // left it.
        mStateHandlers[(int)state]();

        Entity player = GetPlayerEntity();
        ComponentManager<JumpComponent>.Index jumpIndex = mJumpComponent.GetComponentIndex(player);

        bool inputActive = mInteractiveTutorialComponent.mInputActive[tutorialIndex.Id];
        if (inputActive)
        {
            // While the scripted window is open, the jump stays requested every frame regardless
            // of the real touch. The length of the jump therefore comes from the window, not from
            // the player.
            mJumpComponent.mJumpInfo[jumpIndex.Id] |= JumpInfo.IsRequested;

            float deactivationPosition = mInteractiveTutorialComponent.mInputDeactivationPosition[tutorialIndex.Id];
            // Adding π before wrapping by 2π and subtracting it after turns the raw difference
            // into a signed distance centred on zero, so a positive value means the player has
            // passed the deactivation position. For example, player at 1.0 and deactivation at 0.9
            // give 1.0 − 0.9 + π ≈ 3.24, which the wrap leaves as it is; minus π leaves 0.1, which
            // closes the window.
            float angularDistanceSigned = RunAround.Utils.Math.Wrap(GetPlayerPosition().x - deactivationPosition + Mathf.PI, 2.0f * Mathf.PI) - Mathf.PI;
            if (angularDistanceSigned >= 0.0f && Mathf.Abs(angularDistanceSigned) < Mathf.PI)
            {
                mInteractiveTutorialComponent.mInputActive[tutorialIndex.Id] = false;
            }
        }
        else
        {
            // Outside a window the request is cleared every frame in every state, Finished
            // included, as long as a tutorial component exists.
            mJumpComponent.mJumpInfo[jumpIndex.Id] &= ~JumpInfo.IsRequested;
        }
    }

    /// <summary>
    /// Each level start hides any leftover hint and restarts at the first state.
    /// </summary>
    private void OnLevelStarted(LevelMode levelMode, ChallengeType challengeType)
    {
        HideHints();
        SetState(InteractiveTutorialComponent.State.WaitAndShowTapMessage);
    }

    private void OnGameCancelled()
    {
        StopTutorial();
    }

    private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo)
    {
        StopTutorial();
    }

    /// <summary>
    /// Shared by cancel and death. It does not reset mInputActive, so an open window keeps
    /// requesting the jump until the player passes its deactivation position.
    /// </summary>
    private void StopTutorial()
    {
        HideHints();
        SetState(InteractiveTutorialComponent.State.Finished);
    }

    /// <summary>
    /// Waits until a reappearance component exists. In that one frame it enlarges the definition
    /// referenced by the first reappearance component, shows the tap hint if the player is grounded
    /// and at least 0.2 from the obstacle, reports step 1 and moves on, so the body runs once per
    /// level start.
    /// </summary>
    private void HandleWaitAndShowTapMessageState()
    {
        int componentCount = mReappearanceComponent.GetComponentCount().Id;
        if (componentCount > 0)
        {
            ScaleEntityDefinition(2.5f);

            float distanceToObstacle = GetDistanceToObstacle();
            // Whether or not this hint appears, the freeze state shows it again once the player is
            // in range.
            if (distanceToObstacle >= 0.2f && IsPlayerGrounded())
            {
                ShowMessage(TAP_TO_JUMP_MESSAGE);
                ShowTapAnimation();
                mInputComponent.DestroyComponent(GetPlayerEntity());
            }

            NotifyTutorialStepReached(StepId.TapToJump);

            SetState(InteractiveTutorialComponent.State.FreezeBeforeObstacle);
        }
    }

    private void HandleFreezeBeforeObstacleState()
    {
        bool hintShown = false;

        float distanceToObstacle = GetDistanceToObstacle();
        // The hint fires only while grounded and within [0.15, 0.2] of the obstacle. Farther away
        // the state keeps waiting; closer than 0.15 it skips the tap lesson and only waits for the
        // obstacle to go.
        if (distanceToObstacle >= 0.15f && distanceToObstacle <= 0.2f && IsPlayerGrounded())
        {
            ShowMessage(TAP_TO_JUMP_MESSAGE);
            ShowTapAnimation();
            mInteractionPointNotifier.NotifyInteractionPointReached();

            Entity player = GetPlayerEntity();
            // The InputComponent may already be gone from the previous state, hence the check
            // before destroying it.
            if (mInputComponent.GetComponentIndexOptional(player).IsValid())
            {
                mInputComponent.DestroyComponent(player);
            }
            hintShown = true;

            SetState(InteractiveTutorialComponent.State.WaitForTap);
        }
        else if (distanceToObstacle < 0.15f)
        {
            hintShown = true;
            SetState(InteractiveTutorialComponent.State.WaitForObstacleToDisappear);
        }

        if (hintShown)
        {
            // Either outcome sets the first reappearance component's remaining lifetime to 0.6
            // exactly once, because the state is left in the same frame.
            SetObstacleRemainingLifeTime(0.6f);
        }
    }

    private void HandleWaitForTapState()
    {
        if (InputManager.Instance.IsTouchBegin())
        {
            HideHints();
            mInteractionPointNotifier.NotifyUserInteractionCompleted();
            // Opens the scripted window until the player is 0.1 past its current angle, wrapped
            // into one turn; RunFrame holds the jump over that stretch.
            mInteractiveTutorialComponent.ActivateInput(new ComponentManager<InteractiveTutorialComponent>.Index(0), RunAround.Utils.Math.Wrap(GetPlayerPosition().x + 0.1f, 2.0f * Mathf.PI));
            SetState(InteractiveTutorialComponent.State.WaitForObstacleToDisappear);
        }
    }

    private void HandleWaitForObstacleToDisappearState()
    {
        // Hides hints every frame while waiting, which also clears a tap hint still showing when
        // the freeze state skipped the lesson.
        HideHints();

        bool inputActive = mInteractiveTutorialComponent.mInputActive[0];
        // The InputComponent is restored only after the scripted window closes, and only if it is
        // missing, since the earlier states may or may not have removed it.
        if (!inputActive)
        {
            Entity player = GetPlayerEntity();
            if (!mInputComponent.GetComponentIndexOptional(player).IsValid())
            {
                mInputComponent.CreateComponent(player);
            }
        }

        int count = mKillComponent.GetComponentCount().Id;
        // Any remaining KillComponent means the obstacle is still present.
        if (count > 0)
        {
            return;
        }

        var spawnerIndex = new ComponentManager<SpawnerComponent>.Index(0);
        Entity spawner = mSpawnerComponent.GetOwner(spawnerIndex);
        ComponentManager<PositionComponent>.Index spawnerPositionIndex = mPositionComponent.GetComponentIndex(spawner);
        ComponentManager<PositionComponent>.Index playerPositionIndex = mPositionComponent.GetComponentIndex(GetPlayerEntity());
        // Puts the spawner a quarter turn (π/2) ahead of the player, so the next obstacle appears
        // there; the value is not wrapped.
        mPositionComponent.mPositions[spawnerPositionIndex.Id].x = mPositionComponent.mPositions[playerPositionIndex.Id].x + Mathf.PI / 2.0f;

        SetState(InteractiveTutorialComponent.State.WaitAndShowLongTapMessage);
    }

    /// <summary>
    /// Follows the pattern of the first message state for the tap-and-hold lesson, without the
    /// distance check or rescaling, and reports step 2.
    /// </summary>
    private void HandleWaitAndShowLongTapMessageState()
    {
        int componentCount = mReappearanceComponent.GetComponentCount().Id;
        if (componentCount > 0)
        {
            if (IsPlayerGrounded())
            {
                ShowMessage(TAP_AND_HOLD_MESSAGE);
                ShowLongTapAnimation();
                mInputComponent.DestroyComponent(GetPlayerEntity());
            }

            NotifyTutorialStepReached(StepId.TapLongerToJumpHigher);

            SetState(InteractiveTutorialComponent.State.FreezeBeforeLargeObstacle);
        }
    }

    private void HandleFreezeBeforeLargeObstacleState()
    {
        bool hintShown = false;

        float distanceToObstacle = GetDistanceToObstacle();
        // The long-tap window sits farther out, at [0.25, 0.3]. Below 0.25 the lesson is skipped
        // and the state goes straight to waiting for the large obstacle to go.
        if (distanceToObstacle >= 0.25f && distanceToObstacle <= 0.3f && IsPlayerGrounded())
        {
            ShowMessage(TAP_AND_HOLD_MESSAGE);
            ShowLongTapAnimation();
            mInteractionPointNotifier.NotifyInteractionPointReached();

            Entity player = GetPlayerEntity();
            if (mInputComponent.GetComponentIndexOptional(player).IsValid())
            {
                mInputComponent.DestroyComponent(player);
            }
            hintShown = true;

            SetState(InteractiveTutorialComponent.State.WaitForLongTap);
        }
        else if (distanceToObstacle < 0.25f)
        {
            hintShown = true;
            SetState(InteractiveTutorialComponent.State.WaitForLargeObstacleToDisappear);
        }

        if (hintShown)
        {
            // Gives a longer remaining lifetime, 1.0, than the 0.6 of the first lesson.
            SetObstacleRemainingLifeTime(1.0f);
        }
    }

    private void HandleWaitForLongTapState()
    {
        if (InputManager.Instance.IsTouchBegin())
        {
            HideHints();
            mInteractionPointNotifier.NotifyUserInteractionCompleted();
            // A 0.22 window, more than twice the tap's 0.1, keeps the jump requested over a longer
            // stretch of the circle.
            mInteractiveTutorialComponent.ActivateInput(new ComponentManager<InteractiveTutorialComponent>.Index(0), RunAround.Utils.Math.Wrap(GetPlayerPosition().x + 0.22f, 2.0f * Mathf.PI));
            SetState(InteractiveTutorialComponent.State.WaitForHighJumpCompletion);
        }
    }

    /// <summary>
    /// Finishes once RunFrame closes the window. If the touch is lifted first, the hold hint
    /// returns and the state waits in InterruptedHighJump.
    /// </summary>
    private void HandleWaitForHighJumpCompletion()
    {
        Entity player = GetPlayerEntity();
        if (!mInteractiveTutorialComponent.mInputActive[0])
        {
            mInputComponent.CreateComponent(player);
            SetState(InteractiveTutorialComponent.State.WaitForLargeObstacleToDisappear);
        }
        else if (!InputManager.Instance.IsTouch())
        {
            // Releasing early does not close the window: RunFrame keeps requesting the jump, and
            // the hint only asks the player to hold again.
            ShowMessage(TAP_AND_HOLD_MESSAGE);
            ShowLongTapAnimation();
            mInteractionPointNotifier.NotifyInteractionPointReached();
            SetState(InteractiveTutorialComponent.State.InterruptedHighJump);
        }
    }

    private void HandleInterruptedHighJump()
    {
        // Returns to the completion state on the next touch. If the window closed in the meantime,
        // that state sees it closed and moves on at once.
        if (InputManager.Instance.IsTouch())
        {
            HideHints();
            mInteractionPointNotifier.NotifyUserInteractionCompleted();
            SetState(InteractiveTutorialComponent.State.WaitForHighJumpCompletion);
        }
    }

    private void HandleWaitForLargeObstacleToDisappearState()
    {
        HideHints();

        // Returns every frame while any obstacle is left. HideHints above runs first, so the final
        // frame hides the old hint and then shows the new message.
        int count = mKillComponent.GetComponentCount().Id;
        if (count > 0)
        {
            return;
        }

        ShowMessage(COMPLETE_THE_CIRCLE_MESSAGE);
        mInteractionPointNotifier.NotifyInteractionPointReached();

        NotifyTutorialStepReached(StepId.CompleteTheCircle);

        // The final prompt stays visible until the click in the last waiting state.
        SetState(InteractiveTutorialComponent.State.WaitForTouchRelease);
    }

    private void HandleWaitForTouchRelease()
    {
        // The next state accepts a click only after the touch held through the long jump has been
        // released.
        if (!InputManager.Instance.IsTouch())
        {
            SetState(InteractiveTutorialComponent.State.WaitForTapAfterObstacleDisappearance);
        }
    }

    private void HandleWaitForTapAfterObstacleDisappearanceState()
    {
        if (InputManager.Instance.IsClick())
        {
            HideHints();
            mInteractionPointNotifier.NotifyUserInteractionCompleted();
            SetState(InteractiveTutorialComponent.State.Finished);
        }
    }

    /// <summary>
    /// Terminal state: nothing advances until the next level start.
    /// </summary>
    private void HandleFinishedState()
    {
    }

    /// <summary>
    /// Ignored when no tutorial component exists, so events that arrive without one change nothing.
    /// </summary>
    private void SetState(InteractiveTutorialComponent.State state)
    {
        if (mInteractiveTutorialComponent.GetComponentCount().Id > 0)
        {
            mInteractiveTutorialComponent.SetState(new ComponentManager<InteractiveTutorialComponent>.Index(0), state);
        }
    }

    private void SetObstacleRemainingLifeTime(float lifetime)
    {
        // Always writes slot 0, the first reappearance component.
        mReappearanceComponent.mLifetimeRemaining[0] = lifetime;
    }

    private void ScaleEntityDefinition(float scaleFactor)
    {
        var reappearanceIndex = new ComponentManager<ReappearanceComponent>.Index(0);
        Entity entityDefinitionEntity = mReappearanceComponent.mDefinitionEntities[reappearanceIndex.Id];
        ComponentManager<EntityDefinitionComponent>.Index definitionIndex = mEntityDefinitionComponent.GetComponentIndex(entityDefinitionEntity);
        // Multiplies the stored scale, so repeated calls compound: two calls with 2.5 give 6.25
        // times the original.
        mEntityDefinitionComponent.mEntityDefinitions[definitionIndex.Id].scale *= scaleFactor;
    }

    /// <summary>
    /// Treats the first KillComponent's owner as the obstacle and returns its angle ahead of the
    /// player, wrapped by 2π. For example, obstacle at 0.3 and player at 6.2 give −5.9, which the
    /// wrap turns into about 0.38.
    /// </summary>
    private float GetDistanceToObstacle()
    {
        var killIndex = new ComponentManager<KillComponent>.Index(0);
        Entity obstacle = mKillComponent.GetOwner(killIndex);
        ComponentManager<PositionComponent>.Index obstaclePositionIndex = mPositionComponent.GetComponentIndex(obstacle);
        ComponentManager<PositionComponent>.Index playerPositionIndex = mPositionComponent.GetComponentIndex(GetPlayerEntity());
        return RunAround.Utils.Math.Wrap(mPositionComponent.mPositions[obstaclePositionIndex.Id].x - mPositionComponent.mPositions[playerPositionIndex.Id].x, 2.0f * Mathf.PI);
    }

    private bool IsPlayerGrounded()
    {
        ComponentManager<PhysicsComponent>.Index index = mPhysicsComponent.GetComponentIndex(GetPlayerEntity());
        return mPhysicsComponent.mIsGrounded[index.Id];
    }

    private void ShowMessage(string message)
    {
        mLabel.text = message;
        mLabel.enabled = true;
    }

    private void ShowTapAnimation()
    {
        mTapAnimation.SetActive(true);
        mTapAnimation.GetComponent<Animator>().SetTrigger("Tap");
    }

    private void ShowLongTapAnimation()
    {
        mTapAnimation.SetActive(true);
        mTapAnimation.GetComponent<Animator>().SetTrigger("LongTap");
    }

    private void HideHints()
    {
        mLabel.enabled = false;
        mTapAnimation.SetActive(false);
    }

    private void NotifyTutorialStepReached(StepId stepId)
    {
        if (OnTutorialStepReached == null)
        {
            return;
        }
        // The step number is 1-based, so TapToJump reports 1. The score truncates rather than
        // rounds: a fill of 0.427 becomes 42.
        var tutorialStepInfo = new TutorialStepInfo
        {
            stepId = (int)stepId + 1,
            stepName = STEP_NAMES[(int)stepId],
            score = (int)(mLevelProgress.TotalFillPercentage * 100.0f)
        };
        OnTutorialStepReached(tutorialStepInfo);
    }

    /// <summary>
    /// Takes the owner of the first PlayerComponent as the player.
    /// </summary>
    private Entity GetPlayerEntity()
    {
        return mPlayerComponent.GetOwner(new ComponentManager<PlayerComponent>.Index(0));
    }

    private Vector2 GetPlayerPosition()
    {
        ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(GetPlayerEntity());
        return mPositionComponent.mPositions[positionIndex.Id];
    }
}
