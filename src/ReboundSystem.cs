/*
 * Turns the player around when it touches an entity that owns a ReboundComponent. Each frame it
 * scans the collider contacts of every rebound entity. On the first contact with a player entity,
 * it reverses the player's movement, mirrors its sprite and plays a sound. It then strips the
 * rebound entity of its rebound, position and facing components, so that entity can trigger only
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReboundSystem : Processor
{
    private ReboundComponent mReboundComponent;
    private ColliderComponent mColliderComponent;
    private PlayerComponent mPlayerComponent;
    private MovementComponent mMovementComponent;
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;

    public ReboundSystem(Scene scene)
    {
        mReboundComponent = scene.GetComponent<ReboundComponent>();
        mColliderComponent = scene.GetComponent<ColliderComponent>();
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mMovementComponent = scene.GetComponent<MovementComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
    }

    public event Action OnRebound;

    public override void RunFrame()
    {
        for(ComponentManager<ReboundComponent>.Index i = 0; i < mReboundComponent.GetComponentCount(); ++i)
        {
            Entity reboundEntity = mReboundComponent.GetOwner(i);
            ComponentManager<ColliderComponent>.Index colliderIndex = mColliderComponent.GetComponentIndex(reboundEntity);

            // Contacts that do not belong to a player entity are skipped, so other objects
            // touching the rebound entity have no effect.
            foreach(KeyValuePair<Entity, int> contact in mColliderComponent.mContacts[colliderIndex.Id])
            {
                Entity entity = contact.Key;
                if (!mPlayerComponent.GetComponentIndexOptional(entity).IsValid())
                {
                    continue;
                }

                ComponentManager<MovementComponent>.Index movementIndex = mMovementComponent.GetComponentIndex(entity);
                // Negating the perimeter velocity reverses the direction of travel; for example, 1
                // becomes -1 and -1 becomes 1.
                mMovementComponent.mPerimeterVelocities[movementIndex.Id] *= -1;

                ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(entity);
                // The visible facing is flipped to match by negating the x scale; for example, 0.2
                // becomes -0.2.
                Vector3 scale = mPositionComponent.mTransforms[positionIndex.Id].localScale;
                scale.x *= -1;
                mPositionComponent.mTransforms[positionIndex.Id].localScale = scale;

                AudioPlayer.Instance.PlaySound(AudioClips.Instance.Rebound);

                // Only these three components are destroyed, not the entity itself. Losing its
                // ReboundComponent takes the entity out of this loop from the next frame on.
                mReboundComponent.DestroyComponent(reboundEntity);
                mPositionComponent.DestroyComponent(reboundEntity);
                mFacingComponent.DestroyComponent(reboundEntity);

                if (OnRebound != null)
                {
                    OnRebound();
                }

                // Returning ends the frame after the first rebound, so at most one rebound is
                // handled per frame and the loop does not go on over the component set it has just
                // changed.
                return;
            }
        }
    }
}
