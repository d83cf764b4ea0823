/*
 * Maps entity type names to enum values and builds entities with a chosen set of components.
 * CreateEntityWithComponents gets an entity from the scene's entity manager, then runs one factory
 * per requested type from a map filled by the static constructor. Each factory creates the
 * component in the scene's manager for that type. If any creation fails, the entity is destroyed
 * and Entity.Invalid() is returned.
 */
using System;
using System.Collections.Generic;

public static class EntityUtils
{
    /// <summary>
    /// Order matters: each string's index is the integer value of its EntityType, so this list and
    /// the enum must change together.
    /// </summary>
    private static readonly string[] ENTITY_TYPES = new string[]
    {
        "triangle",
        "circle",
        "rectangle",
        "cannon",
        "projectile",
        "perimeterCannon",
        "rebound",
        "teleport",
        "teleportExit"
    };

    private delegate bool ComponentFactory(Scene scene, Entity entity);

    private static Dictionary<Type, ComponentFactory> smComponentFactoryMap;

    public static EntityType GetEntityTypeFromString(string entityTypeString)
    {
        // An unknown string gives IndexOf -1, which is cast to EntityType as is; for example,
        // "circle" gives 1.
        return (EntityType)Array.IndexOf(ENTITY_TYPES, entityTypeString);
    }

    public static string GetEntityTypeString(EntityType entityType)
    {
        // Indexes the array directly, so a value outside 0 to 8 throws IndexOutOfRangeException.
        return ENTITY_TYPES[(int)entityType];
    }

    public static Entity CreateEntityWithComponents(Scene scene, params Type[] componentTypes)
    {
        Entity entity = scene.GetEntityManager().CreateEntity();
        // An invalid entity from the manager is passed straight back with no components.
        if (!entity.IsValid())
        {
            return entity;
        }

        foreach (Type componentType in componentTypes)
        {
            // A type missing from the map throws KeyNotFoundException, so only the types
            // registered below are supported.
            if (!smComponentFactoryMap[componentType](scene, entity))
            {
                scene.GetEntityManager().DestroyEntity(entity);
                return Entity.Invalid();
            }
        }
        return entity;
    }

    /// <summary>
    /// Generic factory that matches ComponentFactory; T is both the component manager looked up in
    /// the scene and the key used in the map.
    /// </summary>
    private static bool CreateComponent<T>(Scene scene, Entity entity) where T : ComponentManager<T>
    {
        ComponentManager<T>.Index index = scene.GetComponent<T>().CreateComponent(entity);
        return index.IsValid();
    }

    /// <summary>
    /// Runs once before the class is first used, so the map is full before any
    /// CreateEntityWithComponents call; each type appears only once, because Add throws on a
    /// duplicate key.
    /// </summary>
    static EntityUtils()
    {
        Dictionary<Type, ComponentFactory> map = new Dictionary<Type, ComponentFactory>();
        map.Add(typeof(BlinkComponent), CreateComponent<BlinkComponent>);
        map.Add(typeof(ColliderComponent), CreateComponent<ColliderComponent>);
        map.Add(typeof(EntityDefinitionComponent), CreateComponent<EntityDefinitionComponent>);
        map.Add(typeof(EntityLifetimeComponent), CreateComponent<EntityLifetimeComponent>);
        map.Add(typeof(FacingComponent), CreateComponent<FacingComponent>);
        map.Add(typeof(InputComponent), CreateComponent<InputComponent>);
        map.Add(typeof(JumpComponent), CreateComponent<JumpComponent>);
        map.Add(typeof(KillComponent), CreateComponent<KillComponent>);
        map.Add(typeof(LineFillerComponent), CreateComponent<LineFillerComponent>);
        map.Add(typeof(MovementComponent), CreateComponent<MovementComponent>);
        map.Add(typeof(NpcInputComponent), CreateComponent<NpcInputComponent>);
        map.Add(typeof(PhysicsComponent), CreateComponent<PhysicsComponent>);
        map.Add(typeof(PlayerAnimationComponent), CreateComponent<PlayerAnimationComponent>);
        map.Add(typeof(ObstacleAnimationComponent), CreateComponent<ObstacleAnimationComponent>);
        map.Add(typeof(PlayerComponent), CreateComponent<PlayerComponent>);
        map.Add(typeof(PositionComponent), CreateComponent<PositionComponent>);
        map.Add(typeof(ProjectileComponent), CreateComponent<ProjectileComponent>);
        map.Add(typeof(ProjectileSpawnerComponent), CreateComponent<ProjectileSpawnerComponent>);
        map.Add(typeof(ReappearanceComponent), CreateComponent<ReappearanceComponent>);
        map.Add(typeof(SpawnerComponent), CreateComponent<SpawnerComponent>);
        map.Add(typeof(DirtTrailComponent), CreateComponent<DirtTrailComponent>);
        map.Add(typeof(TutorialInputComponent), CreateComponent<TutorialInputComponent>);
        map.Add(typeof(TutorialRevolutionComponent), CreateComponent<TutorialRevolutionComponent>);
        map.Add(typeof(StepsSoundComponent), CreateComponent<StepsSoundComponent>);
        map.Add(typeof(IndexComponent), CreateComponent<IndexComponent>);
        map.Add(typeof(ReboundComponent), CreateComponent<ReboundComponent>);
        map.Add(typeof(TeleportComponent), CreateComponent<TeleportComponent>);
        map.Add(typeof(IndentComponent), CreateComponent<IndentComponent>);
        smComponentFactoryMap = map;
    }
}
