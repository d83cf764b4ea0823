/*
 * Builds game entities for a scene in which every position is a pair of an angle along the level
 * and a radius. Each create method picks a set of components, instantiates a prefab under the
 * parent node, stores its transform and position in PositionComponent, wires up child Collision
 * scripts and copies tuning values from a definition into the component arrays. Ground obstacles
 * are made in two steps. A definition entity holds the EntityDefinition and a spawner shows a
 * hidden warning sign that keeps a reference to it. CreateEntity(Entity, Vector2) later builds the
 * real obstacle from that reference. Init must run before any create method, because all of them
 * read mScene.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using RunAround.Utils;

using Object = UnityEngine.Object;


public class Factory : MonoBehaviour
{
	/// <summary>
	/// Set only by Init, and used by every create method to look up components, systems and scene
	/// objects.
	/// </summary>
	private Scene mScene;
	[SerializeField]
	private Prefabs mPrefabs;
	[SerializeField]
	private SkinsHolder mSkins;
	[SerializeField]
	private Transform mParentNode;

	/// <summary>
	/// Indexed by (int)EntityType, so row order must follow the enum order. A wrong or missing row
	/// gives a type the wrong components, or throws ArgumentOutOfRangeException. CreateEntity uses
	/// a row to build the obstacle, and CreateSpawner scans the same row only to see whether
	/// IndentComponent is in it.
	/// </summary>
	private readonly List<Type[]> COMPONENTS_PER_ENTITY_TYPE = new List<Type[]>
	{
		new Type[] { typeof(PositionComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(ReappearanceComponent), typeof(KillComponent), typeof(IndexComponent), typeof(IndentComponent) },
		new Type[] { typeof(PositionComponent), typeof(MovementComponent), typeof(PhysicsComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(JumpComponent), typeof(NpcInputComponent), typeof(KillComponent), typeof(IndexComponent) },
		new Type[] { typeof(PositionComponent), typeof(MovementComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(KillComponent), typeof(IndexComponent) },
		new Type[] { typeof(PositionComponent), typeof(MovementComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(KillComponent), typeof(ProjectileSpawnerComponent), typeof(IndexComponent) },
		new Type[] { typeof(PositionComponent), typeof(FacingComponent), typeof(ProjectileComponent), typeof(ColliderComponent), typeof(KillComponent), typeof(EntityLifetimeComponent) },
		new Type[] { typeof(PositionComponent), typeof(MovementComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(KillComponent), typeof(ProjectileSpawnerComponent), typeof(IndexComponent) },
		new Type[] { typeof(PositionComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(ReappearanceComponent), typeof(ReboundComponent) },
		new Type[] { typeof(PositionComponent), typeof(FacingComponent), typeof(ColliderComponent), typeof(ReappearanceComponent), typeof(TeleportComponent), typeof(ObstacleAnimationComponent) },
		new Type[] { typeof(PositionComponent), typeof(FacingComponent), typeof(IndentComponent) }
	};

	public void Init(Scene scene)
	{
		this.mScene = scene;
	}

	public Prefabs Prefabs
	{
		get { return mPrefabs; }
	}

	/// <summary>
	/// Skin, mask and sort order are applied in this order so that sprites copied in from the skin
	/// also get the mask interaction and the sorting order.
	/// </summary>
	public GameObject CreatePlayerGameObject(Vector3 position, Transform parentNode, Skin skin, int zOrder = 5)
	{
		GameObject player = Object.Instantiate(mPrefabs.Player, position, Quaternion.identity, parentNode);
		// The Skin enum value indexes mSkins.Skins directly, so the skin list order must match the
		// enum.
		ApplySkin(player.transform, mSkins.Skins[(int)skin].transform);
		ApplyMask(player);
		FixZOrder(player, zOrder);
		return player;
	}

	/// <summary>
	/// Builds the player from a fixed component list and fills it from the definition. The
	/// transform must be stored before InitCollisionComponents, because that method finds the
	/// Collision scripts through the stored transform.
	/// </summary>
	public Entity CreatePlayer(float position, PlayerDefinition playerDefinition, Skin skin)
	{
		Entity entity = EntityUtils.CreateEntityWithComponents(this.mScene, new Type[] {
			typeof(PlayerComponent),
			typeof(PositionComponent),
			typeof(ColliderComponent),
			typeof(MovementComponent),
			typeof(PhysicsComponent),
			typeof(FacingComponent),
			typeof(JumpComponent),
			typeof(LineFillerComponent),
			typeof(InputComponent),
			typeof(PlayerAnimationComponent),
			typeof(DirtTrailComponent),
			typeof(StepsSoundComponent)
		});

		// If the entity could not be created, the invalid entity is returned and no game object is
		// made.
		if (!entity.IsValid())
		{
			return entity;
		}

		PositionComponent positionManager = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionIndex = positionManager.GetComponentIndex(entity);

		MovementComponent movementComponent = this.mScene.GetComponent<MovementComponent>();
		ComponentManager<MovementComponent>.Index movementComponentIndex = movementComponent.GetComponentIndex(entity);
		movementComponent.mPerimeterVelocities[movementComponentIndex.Id] = playerDefinition.velocity;

		GameObject player = CreatePlayerGameObject(new Vector3(1000f, 1000f, 1000f), this.mParentNode, skin);
		Vector2 scale = playerDefinition.scale;
		// A negative perimeter velocity mirrors the sprite horizontally. For example, velocity
		// -0.5 with scale (1, 1) gives a localScale of (-1, 1, 1).
		if (movementComponent.mPerimeterVelocities[movementComponentIndex.Id] < 0)
		{
			scale.x *= -1;
		}
		player.transform.localScale = Scale2ToScale3(scale);
		positionManager.mTransforms[positionIndex.Id] = player.transform;
		// The logical position is (angle, level radius), which puts the player on the ground
		// whatever value the game object was instantiated at.
		positionManager.mPositions[positionIndex.Id] = CalculateGroundPosition(position);

		PlayerAnimationComponent animationComponent = mScene.GetComponent<PlayerAnimationComponent>();
		ComponentManager<PlayerAnimationComponent>.Index animationComponentIndex = animationComponent.GetComponentIndex(entity);
		animationComponent.mAnimators[animationComponentIndex.Id] = player.transform.GetComponentInChildren<Animator>();

		InitCollisionComponents(entity);

		PhysicsComponent physicsComponent = this.mScene.GetComponent<PhysicsComponent>();
		ComponentManager<PhysicsComponent>.Index physicsComponentIndex = physicsComponent.GetComponentIndex(entity);
		physicsComponent.mRaiseGravities[physicsComponentIndex.Id] = playerDefinition.raiseGravity;
		physicsComponent.mFallGravities[physicsComponentIndex.Id] = playerDefinition.fallGravity;

		JumpComponent jumpComponent = this.mScene.GetComponent<JumpComponent>();
		ComponentManager<JumpComponent>.Index jumpComponentIndex = jumpComponent.GetComponentIndex(entity);
		jumpComponent.mJumpVelocity[jumpComponentIndex.Id] = playerDefinition.jumpVelocity;
		jumpComponent.mJumpTerminationVelocity[jumpComponentIndex.Id] = playerDefinition.jumpTerminationVelocity;
		jumpComponent.mJumpSpeedIncreaseFactor[jumpComponentIndex.Id] = playerDefinition.jumpSpeedIncreaseFactor;

		DirtTrailComponent dirtTrailComponent = this.mScene.GetComponent<DirtTrailComponent>();
		ComponentManager<DirtTrailComponent>.Index dirtTrailComponentIndex = dirtTrailComponent.GetComponentIndex(entity);
		// Only the first ParticleSystem found among the player's children drives the dirt trail.
		dirtTrailComponent.mParticleSystems[dirtTrailComponentIndex.Id] = player.GetComponentInChildren<ParticleSystem>();

		// Snap runs last, once position, movement and jump data are all set.
		mScene.GetSystem<LineFillerSystem>().Snap(entity);
		return entity;
	}

	/// <summary>
	/// Makes an entity whose only component is EntityDefinitionComponent, so several spawners or
	/// reappearing obstacles can share one definition by entity reference.
	/// </summary>
	public Entity CreateDefinitionEntity(EntityDefinition entityDefinition)
	{
		Entity entity = this.mScene.GetEntityManager().CreateEntity();

		if (!entity.IsValid())
		{
			return entity;
		}

		EntityDefinitionComponent entityDefinitionComponent = this.mScene.GetComponent<EntityDefinitionComponent>();
		ComponentManager<EntityDefinitionComponent>.Index entityDefinitionComponentIndex = entityDefinitionComponent.CreateComponent(entity);

		// If the component cannot be made, the bare entity is destroyed so that no empty entity is
		// left behind, and Entity.Invalid() is returned.
		if (!entityDefinitionComponentIndex.IsValid())
		{
			this.mScene.GetEntityManager().DestroyEntity(entity);
			return Entity.Invalid();
		}

		entityDefinitionComponent.mEntityDefinitions[entityDefinitionComponentIndex.Id] = entityDefinition;

		return entity;
	}

	/// <summary>
	/// Places a warning sign on the ground at the given angle and records the delays taken from the
	/// shared definition. It does not build the obstacle itself. definitionEntity must carry an
	/// EntityDefinitionComponent, because GetComponentIndex (not the Optional form) is used to read
	/// it.
	/// </summary>
	public Entity CreateSpawner(float position, Entity definitionEntity)
	{
		Entity entity = EntityUtils.CreateEntityWithComponents(this.mScene, new Type[]
		{
			typeof(PositionComponent),
			typeof(FacingComponent),
			typeof(SpawnerComponent),
			typeof(ColliderComponent)
		});

		if (!entity.IsValid())
		{
			return entity;
		}

		EntityDefinitionComponent entityDefinitionComponent = this.mScene.GetComponent<EntityDefinitionComponent>();
		ComponentManager<EntityDefinitionComponent>.Index entityDefinitionComponentIndex = entityDefinitionComponent.GetComponentIndex(definitionEntity);
		EntityDefinition entityDefinition = entityDefinitionComponent.mEntityDefinitions[entityDefinitionComponentIndex.Id];

		PositionComponent positionComponent = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionComponentIndex = positionComponent.GetComponentIndex(entity);

		// Warning sign prefabs are indexed by entity type in the same way as the entity prefabs.
		GameObject spawner = Object.Instantiate(mPrefabs.WarningSigns[(int) entityDefinition.entityType], mParentNode);
		// All sprite renderers on the sign start disabled.
		this.DisableSprites(spawner);
		positionComponent.mTransforms[positionComponentIndex.Id] = spawner.transform;
		positionComponent.mPositions[positionComponentIndex.Id] = CalculateGroundPosition(position);
		spawner.transform.localScale = entityDefinition.scale;

		InitCollisionComponents(entity);

		SpawnerComponent spawnerComponent = this.mScene.GetComponent<SpawnerComponent>();
		ComponentManager<SpawnerComponent>.Index spawnerComponentIndex = spawnerComponent.GetComponentIndex(entity);
		spawnerComponent.mDefinitionEntities[spawnerComponentIndex.Id] = definitionEntity;
		spawnerComponent.mRemainingAppearanceDelay[spawnerComponentIndex.Id] = entityDefinition.appearanceDelay;
		// The warning delay is the indicator duration drawn in LevelBuilder, not the appearance
		// delay stored on the line above.
		spawnerComponent.mRemainingWarningDelay[spawnerComponentIndex.Id] = entityDefinition.indicatorDuration;

		// Only IndentComponent is copied onto the spawner from the obstacle's component row. If
		// creating it fails, the spawner entity is destroyed and Entity.Invalid() is returned.
		foreach (Type componentType in this.COMPONENTS_PER_ENTITY_TYPE[(int) entityDefinition.entityType])
		{
			if (componentType == typeof(IndentComponent))
			{
				IndentComponent indentComponent = this.mScene.GetComponent<IndentComponent>();
				ComponentManager<IndentComponent>.Index indentComponentIndex = indentComponent.CreateComponent(entity);
				if (!indentComponentIndex.IsValid())
				{
					this.mScene.GetEntityManager().DestroyEntity(entity);
					return Entity.Invalid();
				}
				// unlike in the other cases, the position of the obstacle is unknown when the warning sign is created
				// so storing the obstacle type for later (for the animation)
				indentComponent.mEntityTypes[indentComponentIndex.Id] = entityDefinition.entityType;
			}
		}

		return entity;
	}

	/// <summary>
	/// Builds the obstacle a spawner or reappearance refers to, then links any
	/// ReappearanceComponent back to definitionEntity so the same definition can be used again.
	/// </summary>
	public Entity CreateEntity(Entity definitionEntity, Vector2 position)
	{
		EntityDefinitionComponent entityDefinitionComponent = this.mScene.GetComponent<EntityDefinitionComponent>();
		ComponentManager<EntityDefinitionComponent>.Index entityDefinitionComponentIndex = entityDefinitionComponent.GetComponentIndex(definitionEntity);
		EntityDefinition entityDefinition = entityDefinitionComponent.mEntityDefinitions[entityDefinitionComponentIndex.Id];

		Entity entity = CreateEntity(entityDefinition, position);

		if (!entity.IsValid())
		{
			return entity;
		}

		ReappearanceComponent reappearanceComponent = this.mScene.GetComponent<ReappearanceComponent>();
		ComponentManager<ReappearanceComponent>.Index reappearanceComponentIndex = reappearanceComponent.GetComponentIndexOptional(entity);
		// Only types whose component row includes ReappearanceComponent get their remaining
		// lifetime and definition reference set here.
		if (reappearanceComponentIndex.IsValid())
		{
			reappearanceComponent.mLifetimeRemaining[reappearanceComponentIndex.Id] = entityDefinition.entityLifetime;
			reappearanceComponent.mDefinitionEntities[reappearanceComponentIndex.Id] = definitionEntity;
		}

		return entity;
	}

	/// <summary>
	/// Creates the components listed for the type, instantiates its prefab and stores position as
	/// given, not snapped to the ground, so the caller chooses the radius. Each optional component
	/// present on the type is then filled from the definition, and components the type lacks are
	/// skipped.
	/// </summary>
	public Entity CreateEntity(EntityDefinition entityDefinition, Vector2 position)
	{
		Entity entity = EntityUtils.CreateEntityWithComponents(this.mScene, COMPONENTS_PER_ENTITY_TYPE[(int) entityDefinition.entityType]);
		if (!entity.IsValid())
		{
			return entity;
		}

		PositionComponent positionComponent = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionComponentIndex = positionComponent.GetComponentIndex(entity);
		GameObject obstacle = Object.Instantiate(mPrefabs.Entities[(int) entityDefinition.entityType], mParentNode);
		positionComponent.mTransforms[positionComponentIndex.Id] = obstacle.transform;
		positionComponent.mPositions[positionComponentIndex.Id] = position;
		obstacle.transform.localScale = entityDefinition.scale;

		// This must follow the transform assignment, because InitCollisionComponents reads the
		// transform back from PositionComponent.
		InitCollisionComponents(entity);

		MovementComponent movementComponent = this.mScene.GetComponent<MovementComponent>();
		ComponentManager<MovementComponent>.Index movementComponentIndex = movementComponent.GetComponentIndexOptional(entity);
		if (movementComponentIndex.IsValid())
		{
			// The same definition velocity feeds both MovementComponent and, further down,
			// ProjectileComponent, whichever the type has.
			movementComponent.mPerimeterVelocities[movementComponentIndex.Id] = entityDefinition.velocity;
		}

		PhysicsComponent physicsComponent = this.mScene.GetComponent<PhysicsComponent>();
		ComponentManager<PhysicsComponent>.Index physicsComponentIndex = physicsComponent.GetComponentIndexOptional(entity);
		if (physicsComponentIndex.IsValid())
		{
			physicsComponent.mRaiseGravities[physicsComponentIndex.Id] = entityDefinition.raiseGravity;
		}
		
		JumpComponent jumpComponent = this.mScene.GetComponent<JumpComponent>();
		ComponentManager<JumpComponent>.Index jumpComponentIndex = jumpComponent.GetComponentIndexOptional(entity);
		if (jumpComponentIndex.IsValid())
		{
			physicsComponent.mRaiseGravities[physicsComponentIndex.Id] = entityDefinition.raiseGravity;
			physicsComponent.mFallGravities[physicsComponentIndex.Id] = entityDefinition.fallGravity;
			jumpComponent.mJumpVelocity[jumpComponentIndex.Id] = entityDefinition.jumpVelocity;
			jumpComponent.mJumpTerminationVelocity[jumpComponentIndex.Id] = entityDefinition.jumpTerminationVelocity;
			jumpComponent.mJumpSpeedIncreaseFactor[jumpComponentIndex.Id] = entityDefinition.jumpSpeedIncreaseFactor;
		}

		NpcInputComponent npcInputComponent = this.mScene.GetComponent<NpcInputComponent>();
		ComponentManager<NpcInputComponent>.Index npcInputComponentIndex = npcInputComponent.GetComponentIndexOptional(entity);
		if (npcInputComponentIndex.IsValid())
		{
			npcInputComponent.mJumpDelayInterval[npcInputComponentIndex.Id] = entityDefinition.jumpDelayInterval;
		}

		EntityLifetimeComponent entityLifetimeComponent = this.mScene.GetComponent<EntityLifetimeComponent>();
		ComponentManager<EntityLifetimeComponent>.Index entityLifetimeComponentIndex = entityLifetimeComponent.GetComponentIndexOptional(entity);
		if (entityLifetimeComponentIndex.IsValid())
		{
			entityLifetimeComponent.mLifetimeRemaining[entityLifetimeComponentIndex.Id] = entityDefinition.entityLifetime;
		}

		ProjectileSpawnerComponent projectileSpawnerComponent = this.mScene.GetComponent<ProjectileSpawnerComponent>();
		ComponentManager<ProjectileSpawnerComponent>.Index spawnerIndex = projectileSpawnerComponent.GetComponentIndexOptional(entity);
		if (spawnerIndex.IsValid())
		{
			projectileSpawnerComponent.mSpawnInterval[spawnerIndex.Id] = entityDefinition.projectileSpawningInterval;
			projectileSpawnerComponent.mProjectileVelocity[spawnerIndex.Id] = entityDefinition.projectileVelocity;
			projectileSpawnerComponent.mProjectileScale[spawnerIndex.Id] = entityDefinition.projectileScale;
		}

		ProjectileComponent projectileComponent = this.mScene.GetComponent<ProjectileComponent>();
		ComponentManager<ProjectileComponent>.Index projectileIndex = projectileComponent.GetComponentIndexOptional(entity);
		if (projectileIndex.IsValid())
		{
			projectileComponent.mVelocities[projectileIndex.Id] = entityDefinition.velocity;
		}

		KillComponent killComponent = this.mScene.GetComponent<KillComponent>();
		ComponentManager<KillComponent>.Index killComponentIndex = killComponent.GetComponentIndexOptional(entity);
		if (killComponentIndex.IsValid())
		{
			killComponent.mEntityTypes[killComponentIndex.Id] = entityDefinition.entityType;
		}

		IndexComponent indexComponent = this.mScene.GetComponent<IndexComponent>();
		ComponentManager<IndexComponent>.Index indexComponentIndex = indexComponent.GetComponentIndexOptional(entity);
		if (indexComponentIndex.IsValid())
		{
			// obstacleIndex is the element's position in the level list starting at 1, as assigned
			// by LevelBuilder.
			indexComponent.mIndices[indexComponentIndex.Id] = entityDefinition.obstacleIndex;
		}

		TeleportComponent teleportComponent = this.mScene.GetComponent<TeleportComponent>();
		ComponentManager<TeleportComponent>.Index teleportComponentIndex = teleportComponent.GetComponentIndexOptional(entity);
		if (teleportComponentIndex.IsValid())
		{
			// The exit offset must be stored before CreateTeleportExitEntity runs, because that
			// method reads mExitPositions back from this component.
			teleportComponent.mExitPositions[teleportComponentIndex.Id] = entityDefinition.exitPosition;
			// The exit is a separate entity made through this same method with the TeleportExit
			// type.
			teleportComponent.mExitEntities[teleportComponentIndex.Id] = CreateTeleportExitEntity(entity, entityDefinition);
			teleportComponent.mRemainingTeleportationDelay[teleportComponentIndex.Id] = entityDefinition.teleportationDuration;
		}

		IndentComponent indentComponent = this.mScene.GetComponent<IndentComponent>();
		ComponentManager<IndentComponent>.Index indentComponentIndex = indentComponent.GetComponentIndexOptional(entity);
		if (indentComponentIndex.IsValid())
		{
			indentComponent.mEntityTypes[indentComponentIndex.Id] = entityDefinition.entityType;
		}

		ObstacleAnimationComponent animationComponent = this.mScene.GetComponent<ObstacleAnimationComponent>();
		ComponentManager<ObstacleAnimationComponent>.Index animationComponentIndex = animationComponent.GetComponentIndexOptional(entity);
		if (animationComponentIndex.IsValid())
		{
			animationComponent.mAnimators[animationComponentIndex.Id] = obstacle.GetComponentInChildren<Animator>();
		}

		return entity;
	}

	/// <summary>
	/// Builds the exit for a teleport that already has its position and exit offset stored. Its
	/// definition sets only type and scale, so every other field keeps its default value.
	/// </summary>
	private Entity CreateTeleportExitEntity(Entity teleportEntity, EntityDefinition teleportEntityDefinition)
	{
		PositionComponent positionComponent = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionComponentIndex = positionComponent.GetComponentIndex(teleportEntity);
		TeleportComponent teleportComponent = this.mScene.GetComponent<TeleportComponent>();
		ComponentManager<TeleportComponent>.Index teleportComponentIndex = teleportComponent.GetComponentIndex(teleportEntity);

		EntityDefinition teleportExitEntityDefinition = new EntityDefinition
		{
			entityType = EntityType.TeleportExit,
			scale = teleportEntityDefinition.scale
		};

		// The exit angle is the teleport's angle plus its exit offset, wrapped by Math.Wrap with a
		// period of 2π. The exit is then placed at the level radius.
		float exitPosition = RunAround.Utils.Math.Wrap(positionComponent.mPositions[positionComponentIndex.Id].x + teleportComponent.mExitPositions[teleportComponentIndex.Id], 2 * Mathf.PI);
		return CreateEntity(teleportExitEntityDefinition, new Vector2(exitPosition, mScene.GetObject<LevelShape>().Radius));
	}

	/// <summary>
	/// Returns x as the angle and y as the level radius. For example, angle 1.2 on a level of
	/// radius 4 gives (1.2, 4).
	/// </summary>
	private Vector2 CalculateGroundPosition(float angle)
	{
		LevelShape levelShape = this.mScene.GetObject<LevelShape>();
		return new Vector2(angle, levelShape.Radius);
	}

	/// <summary>
	/// Builds a display-only runner for the tutorial. It has no collider or input component, so
	/// InitCollisionComponents is not called.
	/// </summary>
	public Entity CreateTutorialPlayer(float angle, Vector2 scale)
	{
		Entity entity = EntityUtils.CreateEntityWithComponents(mScene, new Type[]
		{
			typeof(PositionComponent),
			typeof(MovementComponent),
			typeof(PhysicsComponent),
			typeof(FacingComponent),
			typeof(JumpComponent),
			typeof(LineFillerComponent),
			typeof(TutorialRevolutionComponent)
		});

		if (!entity.IsValid())
		{
			return entity;
		}

		PositionComponent positionComponent = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionComponentIndex = positionComponent.GetComponentIndex(entity);

		GameObject player = CreatePlayerGameObject(Vector3.zero, mParentNode, Skin.Default, 5);
		player.transform.localScale = scale;
		positionComponent.mTransforms[positionComponentIndex.Id] = player.transform;
		positionComponent.mPositions[positionComponentIndex.Id] = CalculateGroundPosition(angle);
		// The trail and the particle system are destroyed, and the rest of the player hierarchy is
		// moved to the TutorialElements layer.
		Object.Destroy(player.GetComponentInChildren<Trail>());
		Object.Destroy(player.GetComponentInChildren<ParticleSystem>());
		TutorialUtils.MoveGameObjectsToLayer(player.transform, LayerMask.NameToLayer("TutorialElements"));

		MovementComponent movementComponent = this.mScene.GetComponent<MovementComponent>();
		ComponentManager<MovementComponent>.Index movementIndex = movementComponent.GetComponentIndex(entity);
		// A fixed positive velocity of 1.0, so the tutorial runner always moves in the positive
		// angle direction and its scale is never mirrored.
		movementComponent.mPerimeterVelocities[movementIndex.Id] = 1.0f;

		TutorialRevolutionComponent revolutionComponent = this.mScene.GetComponent<TutorialRevolutionComponent>();
		ComponentManager<TutorialRevolutionComponent>.Index revolutionIndex = revolutionComponent.GetComponentIndex(entity);
		// Both revolution markers start at the spawn angle.
		revolutionComponent.mLastPositions[revolutionIndex.Id] = angle;
		revolutionComponent.mEndingPositions[revolutionIndex.Id] = angle;

		mScene.GetSystem<LineFillerSystem>().Snap(entity);

		return entity;
	}

	/// <summary>
	/// Builds a static spike for the tutorial with only position and facing, so it has no collider
	/// and no kill logic.
	/// </summary>
	public Entity CreateTutorialObstacle(float angle, Vector2 scale)
	{
		Entity entity = EntityUtils.CreateEntityWithComponents(mScene, new Type[]
		{
			typeof(PositionComponent),
			typeof(FacingComponent)
		});

		if (!entity.IsValid())
		{
			return entity;
		}

		PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionIndex = positionComponent.GetComponentIndex(entity);
		// The false argument makes the spike keep its prefab-local transform relative to the
		// parent instead of its world transform.
		GameObject obstacle = UnityEngine.Object.Instantiate(mPrefabs.Entities[(int) EntityType.Spike], mParentNode, false);
		obstacle.transform.localScale = scale;
		positionComponent.mTransforms[positionIndex.Id] = obstacle.transform;
		positionComponent.mPositions[positionIndex.Id] = CalculateGroundPosition(angle);
		TutorialUtils.MoveGameObjectsToLayer(obstacle.transform, LayerMask.NameToLayer("TutorialElements"));

		return entity;
	}

	/// <summary>
	/// z is fixed at 1, so mirroring applies only to x and y.
	/// </summary>
	private static Vector3 Scale2ToScale3(Vector2 scale)
	{
		return new Vector3(scale.x, scale.y, 1);
	}

	/// <summary>
	/// Links every Collision script under the entity's stored transform to the entity and scene. It
	/// requires the transform to be in PositionComponent first. GetComponentsInChildren without
	/// arguments skips inactive children.
	/// </summary>
	private void InitCollisionComponents(Entity entity)
	{
		PositionComponent positionComponent = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionComponentIndex = positionComponent.GetComponentIndex(entity);

		var collisions = positionComponent.mTransforms[positionComponentIndex.Id].transform.GetComponentsInChildren<Collision>();
		foreach (var collision in collisions)
		{
			collision.Init(entity, this.mScene);
		}
	}

	private void DisableSprites(GameObject gameObject)
	{
		foreach (var sprite in gameObject.GetComponentsInChildren<SpriteRenderer>())
		{
			sprite.enabled = false;
		}
	}

	/// <summary>
	/// Merges the skin hierarchy into the target by child name. A child with a matching name is
	/// merged recursively, and a child with no match is copied under the target. Nothing already in
	/// the target is removed. For example, if the skin has Hat/Feather and the target has Hat
	/// without Feather, a copy of Feather is added under the target's Hat.
	/// </summary>
	private void ApplySkin(Transform target, Transform skin)
	{
		for (int i = 0; i < skin.childCount; ++i)
		{
			Transform skinChild = skin.GetChild(i);
			// Transform.Find with a plain name searches only the target's direct children, so
			// matching happens one level at a time.
			Transform targetChild = target.Find(skinChild.name);
			if (targetChild != null)
			{
				ApplySkin(targetChild, skinChild);
			}
			else
			{
				Object.Instantiate(skinChild, target);
			}
		}
	}

	/// <summary>
	/// Every active sprite renderer is set to show only inside a sprite mask.
	/// </summary>
	private void ApplyMask(GameObject gameObject)
	{
		foreach (var sprite in gameObject.GetComponentsInChildren<SpriteRenderer>())
		{
			sprite.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		}
	}

	/// <summary>
	/// Every active sprite renderer gets the same sortingOrder, which flattens any ordering set
	/// inside the prefab.
	/// </summary>
	void FixZOrder(GameObject gameObject, int zOrder)
	{
		foreach (var sprite in gameObject.GetComponentsInChildren<SpriteRenderer>())
		{
			sprite.sortingOrder = zOrder;
		}
	}
}
