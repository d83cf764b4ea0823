/*
 * Counts trigger contacts between entities in a shared contact table. Init ties this object to an
 * entity and to the scene's ColliderComponent. The enter and exit callbacks then raise and lower a
 * per-entity count for each other entity and drop the key at zero, so several overlapping
 * colliders of the same pair each add one.
 */
using UnityEngine;

public class Collision : MonoBehaviour
{
    private Entity mEntity;
    private ColliderComponent mColliderComponent;

    public void Init(Entity entity, Scene scene)
    {
        mEntity = entity;
        mColliderComponent = scene.GetComponent<ColliderComponent>();
    }

    private void OnTriggerEnter2D(Collider2D otherCollider)
    {
        // Skips the contact if this object has no ColliderComponent or if the other object belongs
        // to a different one.
        if (mColliderComponent == null || mColliderComponent != otherCollider.GetComponent<Collision>().mColliderComponent)
        {
            return;
        }
        ComponentManager<ColliderComponent>.Index index = mColliderComponent.GetComponentIndexOptional(mEntity);
        if (!index.IsValid())
        {
            return;
        }

        Entity otherEntity = otherCollider.GetComponent<Collision>().mEntity;
        if (mEntity == otherEntity)
        {
            return;
        }
        int count = 0;
        // TryGetValue leaves count at 0 for a new pair, so the first enter stores 1.
        mColliderComponent.mContacts[index.Id].TryGetValue(otherEntity, out count);
        mColliderComponent.mContacts[index.Id][otherEntity] = count + 1;
    }

    private void OnTriggerExit2D(Collider2D otherCollider)
    {
        if (mColliderComponent == null || mColliderComponent != otherCollider.GetComponent<Collision>().mColliderComponent)
        {
            return;
        }
        ComponentManager<ColliderComponent>.Index index = mColliderComponent.GetComponentIndexOptional(mEntity);
        if (!index.IsValid())
        {
            return;
        }

        Entity otherEntity = otherCollider.GetComponent<Collision>().mEntity;
        if (mEntity == otherEntity)
        {
            return;
        }
        // The indexer read expects an earlier matching enter for this pair.
        int count = mColliderComponent.mContacts[index.Id][otherEntity];
        if (count == 1)
        {
            mColliderComponent.mContacts[index.Id].Remove(otherEntity);
        }
        else
        {
            mColliderComponent.mContacts[index.Id][otherEntity] = count - 1;
        }
    }
}
