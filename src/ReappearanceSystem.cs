/*
 * Each reappearing entity points to a separate definition entity whose EntityDefinition holds the
 * remaining reappearance count and delay. Lifetimes count down every frame, except for teleports
 * holding a passenger, which pause until the passenger leaves. Expired entities are collected
 * first and handled after the loop. Each one is destroyed, and then either a new spawner is
 * created from the decremented definition at a random angle, or the definition entity itself is
 * destroyed once no reappearances remain.
 */
using System.Collections.Generic;
using RunAround.Utils;
using UnityEngine;

/*
 * Removes entities after their lifetime has run out and respawns them while reappearances remain.
 */
public class ReappearanceSystem : Processor {
	
	private EntityManager mEntityManager;
    private Factory mFactory;

	private EntityDefinitionComponent mEntityDefinitionComponent;
    private ReappearanceComponent mReappearanceComponent;
	private TeleportComponent mTeleportComponent;
	/// <summary>
	/// Cleared at the end of every frame.
	/// </summary>
	private List<Entity> mExpiredEntities = new List<Entity>();

	public ReappearanceSystem(Scene scene) {
		mEntityManager = scene.GetEntityManager();
        mFactory = scene.GetObject<Factory>();
		
		mEntityDefinitionComponent = scene.GetComponent<EntityDefinitionComponent>();
		mReappearanceComponent = scene.GetComponent<ReappearanceComponent>();
		mTeleportComponent = scene.GetComponent<TeleportComponent>();
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<ReappearanceComponent>.Index(0); mainIndex < mReappearanceComponent.GetComponentCount(); ++mainIndex) {
		    if (IsTeleportInUse(mReappearanceComponent.GetOwner(mainIndex))) {
				continue;
		    }

		    mReappearanceComponent.mLifetimeRemaining[mainIndex.Id] -= Time.deltaTime;
			if (mReappearanceComponent.mLifetimeRemaining[mainIndex.Id] <= 0.0f) {
                mExpiredEntities.Add(mReappearanceComponent.GetOwner(mainIndex));
			}
		}
		
		foreach (var entity in mExpiredEntities) {
            // The definition entity is read before DestroyEntity, because it can only be reached
            // through this reappearance component.
            var reappearanceIndex = mReappearanceComponent.GetComponentIndex(entity);
            var definitionEntity = mReappearanceComponent.mDefinitionEntities[reappearanceIndex.Id];

            mEntityManager.DestroyEntity(entity);
            var reappearanceDefinitionIndex = mEntityDefinitionComponent.GetComponentIndex(definitionEntity);
            var entityDefinition = mEntityDefinitionComponent.mEntityDefinitions[reappearanceDefinitionIndex.Id];
            // Example: a count of 2 allows two more appearances, each after reappearanceDelay. At
            // 0, the next expiry destroys the definition entity.
            if (entityDefinition.reappearanceCount > 0) {
                entityDefinition.appearanceDelay = entityDefinition.reappearanceDelay;
                entityDefinition.reappearanceCount--;
                // The updated definition is stored before CreateSpawner, which receives only
                // definitionEntity.
                mEntityDefinitionComponent.mEntityDefinitions[reappearanceDefinitionIndex.Id] = entityDefinition;
                // The new appearance angle is drawn over the full circle.
                mFactory.CreateSpawner(Random.Range(0, 2 * Mathf.PI), definitionEntity);
            } else {
                mEntityManager.DestroyEntity(definitionEntity);
            }
		}
        mExpiredEntities.Clear();
	}

	private bool IsTeleportInUse(Entity entity) {
	    var teleportIndex = mTeleportComponent.GetComponentIndexOptional(entity);
	    if (!teleportIndex.IsValid()) {
			return false;
	    }
        // A teleport is in use while its passenger slot holds anything other than
        // Entity.Invalid().
        return mTeleportComponent.mPassengerEntities[teleportIndex.Id] != Entity.Invalid();
	}
}
