/*
 * Drives the tutorial player without any user input. Each frame it sets or clears the jump request
 * from the player's scripted jump ranges. It also detects when the player's x crosses its ending
 * position; the player is then stopped at that point and, after one second, level progress is
 * reset and movement restarts. Any change of game state cancels the pending restart coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSystem : Processor
{
    /// <summary>
    /// The controller's MonoBehaviour; the coroutines run on it because this class is not one.
    /// </summary>
    private MonoBehaviour mMonoBehaviour;
    private LevelProgress mLevelProgress;
    private LineFillerSystem mLineFillerSystem;
    private TutorialInputComponent mTutorialInputComponent;
    private TutorialRevolutionComponent mTutorialRevolutionComponent;
    private PositionComponent mPositionComponent;
    private MovementComponent mMovementComponent;
    private JumpComponent mJumpComponent;

    public TutorialSystem(Scene scene)
    {
        mMonoBehaviour = scene.GetObject<MonoBehaviour>();
        mLevelProgress = scene.GetObject<LevelProgress>();
        mLineFillerSystem = scene.GetSystem<LineFillerSystem>();
        mTutorialInputComponent = scene.GetComponent<TutorialInputComponent>();
        mTutorialRevolutionComponent = scene.GetComponent<TutorialRevolutionComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mMovementComponent = scene.GetComponent<MovementComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();

        // This is a static event, so the subscription must be removed in OnDestroy, or the handler
        // would outlive the scene.
        GameStateManager.OnStateChanged += OnGameStateChanged;
    }

    public override void OnDestroy()
    {
        GameStateManager.OnStateChanged -= OnGameStateChanged;
    }

    public override void RunFrame()
    {
        ProcessJump();
        ProcessRevolutionCompleted();
    }

    private void ProcessJump()
    {
        for (ComponentManager<TutorialInputComponent>.Index i = 0; i < mTutorialInputComponent.GetComponentCount(); ++i)
        {
            Entity entity = mTutorialInputComponent.GetOwner(i);
            bool isInJumpRange = false;

            ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(entity);
            float position = mPositionComponent.mPositions[positionIndex.Id].x;
            ComponentManager<JumpComponent>.Index jumpIndex = mJumpComponent.GetComponentIndex(entity);

            // The result is the OR of all ranges. An empty range list leaves it false, so the jump
            // request is cleared.
            foreach (TutorialInputComponent.JumpRange jumpRange in mTutorialInputComponent.mJumpRanges[i.Id])
            {
                isInJumpRange |= IsPositionInJumpRange(position, jumpRange);
            }

            // The request flag is rewritten every frame: it stays set while the player is inside a
            // range and is cleared as soon as it leaves one, without touching the other JumpInfo
            // bits.
            if (isInJumpRange)
            {
                mJumpComponent.mJumpInfo[jumpIndex.Id] |= JumpInfo.IsRequested;
            }
            else
            {
                mJumpComponent.mJumpInfo[jumpIndex.Id] &= ~JumpInfo.IsRequested;
            }
        }
    }

    private void ProcessRevolutionCompleted()
    {
        for (ComponentManager<TutorialRevolutionComponent>.Index i = 0; i < mTutorialRevolutionComponent.GetComponentCount(); ++i)
        {
            Entity entity = mTutorialRevolutionComponent.GetOwner(i);
            ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(entity);

            float currentPosition = mPositionComponent.mPositions[positionIndex.Id].x;
            float lastPosition = mTutorialRevolutionComponent.mLastPositions[i.Id];
            mTutorialRevolutionComponent.mLastPositions[i.Id] = currentPosition;

            float endingPosition = mTutorialRevolutionComponent.mEndingPositions[i.Id];
            // A crossing is detected only when x moves upward past the ending position within one
            // frame, with a strict comparison on both sides. For example, with an ending of 3.5,
            // going from 3.48 to 3.52 triggers, while a frame that lands exactly on 3.5 does not.
            if (currentPosition > endingPosition && lastPosition < endingPosition)
            {
                HandleRevolutionComplete(entity, endingPosition);
            }
        }
    }

    private static bool IsPositionInJumpRange(float position, TutorialInputComponent.JumpRange jumpRange)
    {
        // An initiation value greater than the termination value means the range wraps past the
        // end of the scale. For example, with 5.7595863 and 1.0471976, the positions 6.0 and 0.5
        // are inside and 3.0 is outside.
        if (jumpRange.initiationAngle > jumpRange.terminationAngle)
        {
            return position >= jumpRange.initiationAngle || position <= jumpRange.terminationAngle;
        }

        // Plain range, with both ends inclusive.
        return position >= jumpRange.initiationAngle && position <= jumpRange.terminationAngle;
    }

    private void HandleRevolutionComplete(Entity entity, float startingPosition)
    {
        ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(entity);
        // The entity is put exactly on the ending position, so the next crossing is measured from
        // there, and snapped by LineFillerSystem.
        mPositionComponent.mPositions[positionIndex.Id].x = startingPosition;
        mLineFillerSystem.Snap(entity);

        ComponentManager<MovementComponent>.Index movementIndex = mMovementComponent.GetComponentIndex(entity);
        // Velocity 0 keeps the entity still during the one-second pause.
        mMovementComponent.mPerimeterVelocities[movementIndex.Id] = 0;

        mMonoBehaviour.StartCoroutine(DelayAndReplay(entity));
    }

    private IEnumerator DelayAndReplay(Entity entity)
    {
        yield return new WaitForSeconds(1);

        // After the pause, level progress starts over and the perimeter velocity is set to 1, so
        // the entity moves again.
        mLevelProgress.Reset();

        ComponentManager<MovementComponent>.Index movementIndex = mMovementComponent.GetComponentIndex(entity);
        mMovementComponent.mPerimeterVelocities[movementIndex.Id] = 1;
    }

    private void OnGameStateChanged(GameState state)
    {
        // StopAllCoroutines stops every coroutine on the controller. A pending DelayAndReplay is
        // cancelled before it resets progress, so the velocity stays 0.
        mMonoBehaviour.StopAllCoroutines();
    }
}
