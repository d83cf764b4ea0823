/*
 * Turns spawner entities into real entities in stages. Each spawner first waits out its appearance
 * delay. It then gets a BlinkComponent built from its definition's indicator blink intervals and
 * waits out its warning delay while blinking. It also waits as long as a player overlaps it.
 * Finally Factory creates the entity at the spawner's position, and the spawner is destroyed
 * whether creation succeeded or not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnerSystem : Processor
{
    private EntityManager mEntityManager;
    private Factory mFactory;
    private SpawnerComponent mSpawnerComponent;
    private EntityDefinitionComponent mEntityDefinitionComponent;
    private PositionComponent mPositionComponent;
    private BlinkComponent mBlinkComponent;
    private ReappearanceComponent mReappearanceComponent;
    private ColliderComponent mColliderComponent;
    private PlayerComponent mPlayerComponent;
    private IndentComponent mIndentComponent;
    private List<Entity> mEntitiesToDestroy = new List<Entity>();

    public SpawnerSystem(Scene scene)
    {
        mEntityManager = scene.GetEntityManager();
        mFactory = scene.GetObject<Factory>();
        mSpawnerComponent = scene.GetComponent<SpawnerComponent>();
        mEntityDefinitionComponent = scene.GetComponent<EntityDefinitionComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mBlinkComponent = scene.GetComponent<BlinkComponent>();
        mReappearanceComponent = scene.GetComponent<ReappearanceComponent>();
        mColliderComponent = scene.GetComponent<ColliderComponent>();
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mIndentComponent = scene.GetComponent<IndentComponent>();
    }

    public override void RunFrame()
    {
        for(ComponentManager<SpawnerComponent>.Index i = 0; i < mSpawnerComponent.GetComponentCount(); ++i)
        {
            // Countdown in frame time. The frame in which the delay drops to zero or below still
            // continues, so with a delay of 0.5 and a frame time of 0.2 the values go 0.5, 0.3,
            // 0.1, -0.1, and the spawner moves on in the fifth frame.
            if(mSpawnerComponent.mRemainingAppearanceDelay[i.Id] > 0)
            {
                mSpawnerComponent.mRemainingAppearanceDelay[i.Id] -= Time.deltaTime;
                continue;
            }

            Entity definitionEntity = mSpawnerComponent.mDefinitionEntities[i.Id];
            ComponentManager<EntityDefinitionComponent>.Index definitionEntityIndex = mEntityDefinitionComponent.GetComponentIndex(definitionEntity);
            EntityDefinition entityDefinition = mEntityDefinitionComponent.mEntityDefinitions[definitionEntityIndex.Id];
            Entity spawnerEntity = mSpawnerComponent.GetOwner(i);

            // The validity check makes sure the blink indicator is added only once, on the first
            // frame after the appearance delay, and not on every frame of the warning phase.
            if(!mBlinkComponent.GetComponentIndexOptional(spawnerEntity).IsValid())
            {
                ComponentManager<BlinkComponent>.Index blinkIndex = mBlinkComponent.CreateComponent(spawnerEntity);
                mBlinkComponent.mBlinkIntervals[blinkIndex.Id] = entityDefinition.indicatorBlinkIntervals;
            }

            // The warning countdown runs while the indicator blinks and uses the same
            // decrement-then-continue pattern as the appearance delay.
            if(mSpawnerComponent.mRemainingWarningDelay[i.Id] > 0)
            {
                mSpawnerComponent.mRemainingWarningDelay[i.Id] -= Time.deltaTime;
                continue;
            }

            // Spawning waits for as long as a player overlaps the spawner, so nothing is created
            // on top of the player; the check is repeated every frame.
            if(IsCollidingWithPlayer(spawnerEntity))
            {
                continue;
            }
            
            ComponentManager<PositionComponent>.Index positionIndex = mPositionComponent.GetComponentIndex(spawnerEntity);
            // The new entity takes the spawner's current position; the definition entity is the
            // template Factory builds from.
            Entity entity = mFactory.CreateEntity(definitionEntity, mPositionComponent.mPositions[positionIndex.Id]);
            if(entity.IsValid())
            {
                // The definition entity is destroyed only when the spawned entity has no
                // ReappearanceComponent; otherwise the definition stays alive.
                if (!mReappearanceComponent.GetComponentIndexOptional(entity).IsValid())
                {
                    mEntityManager.DestroyEntity(definitionEntity);
                }

                ComponentManager<IndentComponent>.Index indentIndex = mIndentComponent.GetComponentIndexOptional(entity);
                if (indentIndex.IsValid())
                {
                    // Marks the spawned entity as already indented, so it is not indented again.
                    mIndentComponent.mAlreadyIndentedFlags[indentIndex.Id] = true;
                }
            }
            else
            {
                // On failure only an error is logged; the spawner is still queued below, so the
                // spawn is not retried.
                Debug.LogError(string.Format("Failed to create entity of type: {0}", entityDefinition.entityType.ToString()));
            }

            // Spawners are collected here and destroyed after the loop, so the indices the loop
            // walks do not change partway through the frame.
            mEntitiesToDestroy.Add(spawnerEntity);
        }

        // The list is a field that is reused across frames, and it is cleared after the
        // destruction pass.
        foreach(Entity entity in mEntitiesToDestroy)
        {
            mEntityManager.DestroyEntity(entity);
        }
        mEntitiesToDestroy.Clear();
    }

    /// <summary>
    /// Returns true as soon as any collider contact of the spawner belongs to a player entity; a
    /// spawner with no contacts returns false.
    /// </summary>
    private bool IsCollidingWithPlayer(Entity spawnerEntity)
    {
        ComponentManager<ColliderComponent>.Index colliderIndex = mColliderComponent.GetComponentIndex(spawnerEntity);

        foreach (KeyValuePair<Entity, int> contact in mColliderComponent.mContacts[colliderIndex.Id])
        {
            Entity entity = contact.Key;
            if (mPlayerComponent.GetComponentIndexOptional(entity).IsValid())
            {
                return true;
            }
        }

        return false;
    }
}
