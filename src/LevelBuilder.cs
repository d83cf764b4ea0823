/*
 * Turns a level definition into entities through the scene's Factory. It spawns the player with
 * randomized speed, then spawns each scripted element. Ground elements get a definition entity and
 * a warning-sign spawner, and cannons are created directly near the centre facing outward. Level 0
 * also moves its first spawner relative to the player and adds an interactive tutorial entity.
 * Random ranges are read as two-element [min, max] arrays, with angles in degrees converted to
 * radians.
 */
using System;

using Normerix;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using RunAround.Utils;

using Object = UnityEngine.Object;


public struct LevelBuilder
{
	private int mLevelIndex;
	private LevelData mLevelData;
	private Scene mScene;
	
	public LevelBuilder(int levelIndex, LevelData levelData, Scene scene)
	{
		this.mLevelIndex = levelIndex;
		this.mLevelData = levelData;
		this.mScene = scene;
	}

	public void BuildLevel(PlayerInfo playerInfo)
	{
		LevelDefinition level = this.mLevelData.GetLevelDefinition(this.mLevelIndex);
		SpawnPlayer(playerInfo, level.player);
		

		// Scripted elements are spawned only when the index is below LevelCount.
		if (this.mLevelIndex < this.mLevelData.LevelCount)
		{
			SpawnElementsForScriptedLevel(playerInfo.position, level, this.mLevelData.GetLevelInfo(this.mLevelIndex).radius);
		}
		
		if (this.mLevelIndex > 0)
		{
			return;
		}
		
		// This assumes the spawner at component index 0 is the first one SpawnElement created for
		// level 0, so element order in the level data matters.
		Entity lineWarningSign =
			this.mScene.GetComponent<SpawnerComponent>().GetOwner(new ComponentManager<SpawnerComponent>.Index(0));
		PositionComponent positionManager = this.mScene.GetComponent<PositionComponent>();
		ComponentManager<PositionComponent>.Index positionIndex = positionManager.GetComponentIndex(lineWarningSign);
		// cap to only be a little earlier than the first line element    
		positionManager.mPositions[positionIndex.Id].x = playerInfo.position + 1.3962634f;

		Entity interactiveEntity = this.mScene.GetEntityManager().CreateEntity();
		InteractiveTutorialComponent interactiveTutorialComponent = this.mScene.GetComponent<InteractiveTutorialComponent>();
		interactiveTutorialComponent.CreateComponent(interactiveEntity);
	}

	/// <summary>
	/// Speed is drawn in degrees and converted to radians. Forward or Backward forces the sign, and
	/// any other direction keeps the sign of the random draw.
	/// </summary>
	private void SpawnPlayer(PlayerInfo playerInfo, Normerix.Player player)
	{
		float velocity = UnityEngine.Random.Range(player.speed[0], player.speed[1]) * Mathf.Deg2Rad;

		if (playerInfo.runDirection == PlayerRunDirection.Forward)
		{
			velocity = Mathf.Abs(velocity);
		}
		else if (playerInfo.runDirection == PlayerRunDirection.Backward)
		{
			velocity = -Mathf.Abs(velocity);
		}

		PlayerDefinition playerDefinition = new PlayerDefinition
		{
			velocity = velocity,
			scale = new Vector2(player.scale[0], player.scale[1]),
			jumpVelocity = player.jump.GetJumpVelocity(),
			jumpTerminationVelocity = player.jump.terminationVelocity,
			jumpSpeedIncreaseFactor = player.jump.jumpSpeedIncreaseFactor,
			raiseGravity = player.jump.GetRaiseGravity(),
			fallGravity = player.jump.GetFallGravity()
		};
		mScene.GetObject<Factory>().CreatePlayer(playerInfo.position, playerDefinition, SkinState.CurrentSkin);
	}

	private void SpawnElementsForScriptedLevel(float position, Normerix.LevelDefinition level, float levelRadius)
	{
		for (int i = 0; i < level.gameElements.Length; ++i)
		{
			Normerix.GameElement element = level.gameElements[i];
			// obstacleIndex starts at 1, so the first element gets index 1.
			SpawnElement(position, element, i + 1, levelRadius);
		}
	}
    
	/// <summary>
	/// Builds a full definition, drawing every [min, max] field at random once per element. The
	/// element's angle is the player's angle plus a random offset in degrees, converted and then
	/// wrapped by Math.Wrap with a period of 2π. The movement velocity is negated after conversion.
	/// </summary>
	private void SpawnElement(float playerPosition, Normerix.GameElement element, int elementIndex, float shapeRadius)
	{
		Factory factory = this.mScene.GetObject<Factory>();
		EntityDefinition entityDefinition = new EntityDefinition
		{
			entityType = EntityUtils.GetEntityTypeFromString(element.item),
			scale = CalculateRandomScale(element.scale),
			velocity = -(UnityEngine.Random.Range(element.movementSpeed[0], element.movementSpeed[1]) * Mathf.Deg2Rad),
			entityLifetime = UnityEngine.Random.Range(element.lifespan[0], element.lifespan[1]),
			appearanceDelay = element.indicator.delay,
			reappearanceDelay = UnityEngine.Random.Range(element.reappearance.delay[0], element.reappearance.delay[1]),
			reappearanceCount = UnityEngine.Random.Range(element.reappearance.count[0], element.reappearance.count[1]),
			indicatorDuration = UnityEngine.Random.Range(element.indicator.lifespan[0], element.indicator.lifespan[1]),
			indicatorBlinkIntervals = new BlinkInterval
			{
				on = element.indicator.blinkSpeed[0],
				off = element.indicator.blinkSpeed[1]
			},
			raiseGravity = element.jump.GetRaiseGravity(),
			fallGravity = element.jump.GetFallGravity(),
			jumpVelocity = element.jump.GetJumpVelocity(),
			jumpTerminationVelocity = element.jump.terminationVelocity,
			jumpSpeedIncreaseFactor = element.jump.jumpSpeedIncreaseFactor,
			jumpDelayInterval = element.jump.jumpDelayInterval,
			projectileSpawningInterval = UnityEngine.Random.Range(element.projectile.shootingInterval[0], element.projectile.shootingInterval[1]),
			projectileVelocity = UnityEngine.Random.Range(element.projectile.velocity[0], element.projectile.velocity[1]),
			projectileScale = CalculateRandomScale(element.projectile.scale),
			exitPosition = UnityEngine.Random.Range(element.exitPosition[0], element.exitPosition[1]) * Mathf.Deg2Rad,
			teleportationDuration = UnityEngine.Random.Range(element.teleportationDuration[0], element.teleportationDuration[1]),
			obstacleIndex = elementIndex
		};

		float angle = RunAround.Utils.Math.Wrap(playerPosition + UnityEngine.Random.Range(element.position[0], element.position[1]) * Mathf.Deg2Rad, 2 * Mathf.PI);
		// Every type except Cannon is a ground entity and appears only after its warning-sign
		// spawner.
		if (IsGroundEntity(entityDefinition.entityType))
		{
			Entity definitionEntity = factory.CreateDefinitionEntity(entityDefinition);
			factory.CreateSpawner(angle, definitionEntity);
		}
		else
		{
			// Non-ground entities skip the spawner and sit at 4% of the shape radius. For example,
			// a radius of 5 gives 0.2.
			Entity entity = factory.CreateEntity(entityDefinition, new Vector2(angle, 0.04f * shapeRadius));
			if (!entity.IsValid())
			{
				return;
			}

			FacingComponent facingComponent = this.mScene.GetComponent<FacingComponent>();
			ComponentManager<FacingComponent>.Index facingComponentIndex = facingComponent.GetComponentIndexOptional(entity);
			if (facingComponentIndex.IsValid())
			{
				facingComponent.mFacings[facingComponentIndex.Id] = Facing.OUTWARDS;
			}
		}
	}
	
	private bool IsGroundEntity(EntityType entityType)
	{
		return entityType != EntityType.Cannon;
	}

	/// <summary>
	/// The height is drawn from scale.height only when that array is non-empty, and otherwise
	/// equals the width. For example, a width range of [1, 2] drawing 1.5 with no height gives
	/// (1.5, 1.5).
	/// </summary>
	private Vector2 CalculateRandomScale(Normerix.Scale scale)
	{
		float width = UnityEngine.Random.Range(scale.width[0], scale.width[1]);
		float height = width;
		if (scale.height.Length > 0)
		{
			height = UnityEngine.Random.Range(scale.height[0], scale.height[1]);
		}
		return new Vector2(width, height);
	}
}
