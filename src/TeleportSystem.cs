/*
 * Moves a player from a teleport entity to that teleport's exit entity. A player touching an idle
 * teleport is hidden and recorded as its passenger. While the teleport delay runs, the passenger
 * is held at the teleport's position. Then it is placed at the exit, snapped and shown again one
 * frame later. Three lists track each teleport: in use (carrying a passenger), finished (done
 * carrying) and working (its obstacle animation has not completed). A teleport is destroyed only
 * once it is finished and no longer working, so its animation can end first. Teleports in the
 * finished list are never picked up again, so each teleport carries only one passenger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeleportSystem : Processor
{
    private EntityManager mEntityManager;
    private LineFillerSystem mLineFillerSystem;

    private TeleportComponent mTeleportComponent;
    private ColliderComponent mColliderComponent;
    private PlayerComponent mPlayerComponent;
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;
    private ObstacleAnimationComponent mObstacleAnimationComponent;

    /// <summary>
    /// Teleports that are carrying a passenger; ProcessTeleportEntitiesInUse advances them each
    /// frame.
    /// </summary>
    private List<Entity> mTeleportEntitiesInUse = new List<Entity>();
    /// <summary>
    /// Teleports that have delivered their passenger and are waiting to be destroyed.
    /// </summary>
    private List<Entity> mFinishedTeleportEntities = new List<Entity>();
    /// <summary>
    /// Teleports whose obstacle animation has not yet reported completion; they are added when the
    /// teleport is entered and removed in OnObstacleAnimationComplete.
    /// </summary>
    private List<Entity> mWorkingTeleportEntities = new List<Entity>();

    public event Action<Entity> OnTeleportationStart;
    public event Action<Entity> OnTeleportationFinish;

    public TeleportSystem(Scene scene)
    {
        mEntityManager = scene.GetEntityManager();
        mLineFillerSystem = scene.GetSystem<LineFillerSystem>();

        mTeleportComponent = scene.GetComponent<TeleportComponent>();
        mColliderComponent = scene.GetComponent<ColliderComponent>();
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
        mObstacleAnimationComponent = scene.GetComponent<ObstacleAnimationComponent>();

        mTeleportComponent.OnTeleportCreated += OnTeleportCreated;
        mTeleportComponent.OnTeleportDestroyed += OnTeleportDestroyed;
        AnimationCompletionEvent.OnObstacleAnimationComplete += OnObstacleAnimationComplete;
    }

    public override void RunFrame()
    {
        for(ComponentManager<TeleportComponent>.Index i = 0; i < mTeleportComponent.GetComponentCount(); ++i)
        {
            Entity teleportEntity = mTeleportComponent.GetOwner(i);
            // A teleport that is busy or already used ignores new contacts.
            if(mTeleportEntitiesInUse.Contains(teleportEntity) || mFinishedTeleportEntities.Contains(teleportEntity))
            {
                continue;
            }

            ComponentManager<ColliderComponent>.Index colliderIndex = mColliderComponent.GetComponentIndex(teleportEntity);

            foreach (KeyValuePair<Entity, int> contact in mColliderComponent.mContacts[colliderIndex.Id])
            {
                Entity entity = contact.Key;
                if (!mPlayerComponent.GetComponentIndexOptional(entity).IsValid())
                {
                    continue;
                }

                // Hiding deactivates the player's game object for the length of the trip.
                hideEntity(entity, true);

                mTeleportEntitiesInUse.Add(teleportEntity);
                mWorkingTeleportEntities.Add(teleportEntity);
                // Only the first player contact is taken; the break below stops the scan for this
                // teleport.
                mTeleportComponent.mPassengerEntities[i.Id] = entity;

                if (OnTeleportationStart != null)
                {
                    OnTeleportationStart(teleportEntity);
                }
                break;
            }
        }

        // Order matters: a teleport entered this frame is already advanced in the same frame, and
        // a teleport that finishes this frame is checked for destruction in the same frame.
        ProcessTeleportEntitiesInUse();
        ProcessFinishedTeleportEntities();
    }

    private void ProcessTeleportEntitiesInUse()
    {
        // Finished teleports are gathered here and removed after the loop, because removing them
        // from mTeleportEntitiesInUse while iterating over it would break the foreach.
        List<Entity> finishedEntities = new List<Entity>();

        foreach(Entity teleportEntity in mTeleportEntitiesInUse)
        {
            ComponentManager<TeleportComponent>.Index teleportIndex = mTeleportComponent.GetComponentIndex(teleportEntity);
            ComponentManager<PositionComponent>.Index teleportPositionIndex = mPositionComponent.GetComponentIndex(teleportEntity);
            Entity passengerEntity = mTeleportComponent.mPassengerEntities[teleportIndex.Id];
            ComponentManager<PositionComponent>.Index passengerPositionIndex = mPositionComponent.GetComponentIndex(passengerEntity);

            // During the delay the passenger is pinned to the teleport's position every frame.
            mPositionComponent.mPositions[passengerPositionIndex.Id] = mPositionComponent.mPositions[teleportPositionIndex.Id];

            // Countdown; the frame in which the delay drops to zero or below still skips to the
            // next teleport.
            if(mTeleportComponent.mRemainingTeleportationDelay[teleportIndex.Id] > 0)
            {
                mTeleportComponent.mRemainingTeleportationDelay[teleportIndex.Id] -= Time.deltaTime;
                continue;
            }

            Entity exitEntity = mTeleportComponent.mExitEntities[teleportIndex.Id];
            ComponentManager<PositionComponent>.Index exitPositionIndex = mPositionComponent.GetComponentIndex(exitEntity);

            // Once the delay is over, the passenger is moved to the exit entity's position and
            // snapped there by LineFillerSystem. In the same frame this overrides the pinning done
            // above.
            mPositionComponent.mPositions[passengerPositionIndex.Id] = mPositionComponent.mPositions[exitPositionIndex.Id];
            mLineFillerSystem.Snap(passengerEntity);
            // The first frame after the delay only sets the finished flag, so the passenger is
            // placed at the exit for one frame while still hidden and is shown on the next one.
            if (!mTeleportComponent.mTeleportationFinishedFlags[teleportIndex.Id])
            {
                mTeleportComponent.mTeleportationFinishedFlags[teleportIndex.Id] = true;
                continue;
            }

            // The passenger is shown again and released, and the teleport moves from in use to
            // finished.
            hideEntity(passengerEntity, false);
            mTeleportComponent.mPassengerEntities[teleportIndex.Id] = Entity.Invalid();
            mFinishedTeleportEntities.Add(teleportEntity);
            finishedEntities.Add(teleportEntity);

            if (OnTeleportationFinish != null)
            {
                OnTeleportationFinish(teleportEntity);
            }
        }

        foreach (Entity finishedEntity in finishedEntities)
        {
            mTeleportEntitiesInUse.Remove(finishedEntity);
        }
    }

    private void ProcessFinishedTeleportEntities()
    {
        List<Entity> entitiesToDestroy = new List<Entity>();

        foreach (Entity finishedEntity in mFinishedTeleportEntities)
        {
            // A finished teleport whose animation has not completed is kept until
            // OnObstacleAnimationComplete removes it from the working list.
            if(mWorkingTeleportEntities.Contains(finishedEntity))
            {
                continue;
            }

            entitiesToDestroy.Add(finishedEntity);
        }

        foreach(Entity entity in entitiesToDestroy)
        {
            mFinishedTeleportEntities.Remove(entity);
            // DestroyComponent raises OnTeleportDestroyed, which removes the entity from all three
            // lists and destroys its exit entity; the other components of the teleport are then
            // removed.
            mTeleportComponent.DestroyComponent(entity);
            mPositionComponent.DestroyComponent(entity);
            mFacingComponent.DestroyComponent(entity);
            mColliderComponent.DestroyComponent(entity);
        }
    }

    private void hideEntity(Entity entity, bool hide)
    {
        ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(entity);
        GameObject entityGameObject = mPositionComponent.mTransforms[positionIndex.Id].gameObject;
        entityGameObject.SetActive(!hide);
    }

    public override void OnDestroy()
    {
        mTeleportComponent.OnTeleportCreated -= OnTeleportCreated;
        mTeleportComponent.OnTeleportDestroyed -= OnTeleportDestroyed;
        AnimationCompletionEvent.OnObstacleAnimationComplete -= OnObstacleAnimationComplete;
    }

    private void OnTeleportCreated(Entity entity)
    {
    }

    /// <summary>
    /// Clears every list entry for the teleport. It can do so because TeleportComponent raises this
    /// event before its base destroy, so the index lookup below still finds the exit entity.
    /// </summary>
    private void OnTeleportDestroyed(Entity entity)
    {
        mTeleportEntitiesInUse.Remove(entity);
        mFinishedTeleportEntities.Remove(entity);
        mWorkingTeleportEntities.Remove(entity);

        ComponentManager<TeleportComponent>.Index index = mTeleportComponent.GetComponentIndex(entity);
        mEntityManager.DestroyEntity(mTeleportComponent.mExitEntities[index.Id]);
    }

    private void OnObstacleAnimationComplete(Animator animator)
    {
        // If no ObstacleAnimationComponent owns the animator, effectEntity stays Entity.Invalid().
        Entity effectEntity = Entity.Invalid();
        for (ComponentManager<ObstacleAnimationComponent>.Index i = 0; i < mObstacleAnimationComponent.GetComponentCount(); ++i)
        {
            if(mObstacleAnimationComponent.mAnimators[i.Id] == animator)
            {
                effectEntity = mObstacleAnimationComponent.GetOwner(i);
                break;
            }
        }
        // Completing the animation clears the working mark, which lets
        // ProcessFinishedTeleportEntities destroy the teleport once it is also finished.
        mWorkingTeleportEntities.Remove(effectEntity);

        // If the animation ends while the teleport is still carrying its passenger, the teleport's
        // own game object is hidden.
        if(mTeleportEntitiesInUse.Contains(effectEntity))
        {
            hideEntity(effectEntity, true);
        }
    }
}
