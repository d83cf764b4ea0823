/*
 * Plays the footsteps loop through AudioPlayer's aux channel while an entity that owns a
 * StepsSoundComponent moves along x and is grounded. It stops the loop when the entity stands
 * still, is airborne, or the game is cancelled. It subscribes to GameRunController.OnGameCancelled
 * in its constructor and unsubscribes in OnDestroy.
 */
using System;
using UnityEngine;

public class StepsSoundSystem : Processor
{
    private GameRunController mGameRunController;
    private StepsSoundComponent mStepsSoundComponent;
    private PositionComponent mPositionComponent;
    private PhysicsComponent mPhysicsComponent;
    /// <summary>
    /// A single flag shared by all entities; it records whether the aux steps sound was last
    /// started or stopped by this system.
    /// </summary>
    private bool mIsPlayingStepsSound;

    public StepsSoundSystem(Scene scene)
    {
        mGameRunController = scene.GetObject<GameRunController>();
        mStepsSoundComponent = scene.GetComponent<StepsSoundComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();

        mGameRunController.OnGameCancelled += OnGameCancelled;
    }

    public override void OnDestroy()
    {
        mGameRunController.OnGameCancelled -= OnGameCancelled;
    }

    public override void RunFrame()
    {
        for (ComponentManager<StepsSoundComponent>.Index i = 0; i < mStepsSoundComponent.GetComponentCount(); ++i)
        {
            Entity entity = mStepsSoundComponent.GetOwner(i);
            ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(entity);
            ComponentManager<PhysicsComponent>.Index physicsIndex = mPhysicsComponent.GetComponentIndex(entity);

            // Movement is any change in x since the previous frame. For example, a last x of 1.20
            // and a current x of 1.25 counts as moving, while two equal values do not.
            bool isMoving = mStepsSoundComponent.mLastPositions[i.Id] - mPositionComponent.mPositions[positionIndex.Id].x != 0.0f;
            // Stored right away so the next frame compares against this frame's x.
            mStepsSoundComponent.mLastPositions[i.Id] = mPositionComponent.mPositions[positionIndex.Id].x;

            // The stop call is made on every frame the entity is idle or airborne, not just once.
            if(!isMoving || !mPhysicsComponent.mIsGrounded[physicsIndex.Id])
            {
                StopStepsSound();
            }
            else if (!mIsPlayingStepsSound)
            {
                // The flag keeps the sound from being restarted on every moving frame; it plays
                // once and keeps going until a stop.
                PlayStepsSound();
            }
        }
    }

    private void PlayStepsSound()
    {
        AudioPlayer.Instance.PlayAuxSound(AudioClips.Instance.Steps);
        mIsPlayingStepsSound = true;
    }

    private void StopStepsSound()
    {
        AudioPlayer.Instance.StopAuxSound();
        mIsPlayingStepsSound = false;
    }

    private void OnGameCancelled()
    {
        StopStepsSound();
    }
}
