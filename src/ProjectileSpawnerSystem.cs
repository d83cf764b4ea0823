/*
 * Fires projectiles from spawner entities at a fixed interval. Each shot starts at the sprite's
 * edge on the side the spawner faces. Its lifetime equals the time it needs to reach the far wall
 * at its speed. It copies the spawner's facing so ProjectileSystem moves it the right way, and a
 * cannon sound plays for each shot. If the factory fails to create an entity, the remaining
 * spawners are skipped for this frame.
 */
using RunAround.Utils;
using UnityEngine;

public class ProjectileSpawnerSystem : Processor {

    private Factory mFactory;
    private LevelShape mLevelShape;
	private ProjectileSpawnerComponent mProjectileSpawnerComponent;
	private PositionComponent mPositionComponent;
	private FacingComponent mFacingComponent;


	public ProjectileSpawnerSystem(Scene scene) {
        mFactory = scene.GetObject<Factory>();
        mLevelShape = scene.GetObject<LevelShape>();
		mProjectileSpawnerComponent = scene.GetComponent<ProjectileSpawnerComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
		mFacingComponent = scene.GetComponent<FacingComponent>();
	}
	
	override public void RunFrame() {
		for (var spawnerIndex = new ComponentManager<ProjectileSpawnerComponent>.Index(0);
		     spawnerIndex < mProjectileSpawnerComponent.GetComponentCount();
		     ++spawnerIndex)
		{
			// The timer resets to 0 rather than subtracting the interval, so any time beyond the
			// interval is dropped.
			mProjectileSpawnerComponent.mTimeSinceLastSpawn[spawnerIndex.Id] += Time.deltaTime;
			if (mProjectileSpawnerComponent.mTimeSinceLastSpawn[spawnerIndex.Id] < mProjectileSpawnerComponent.mSpawnInterval[spawnerIndex.Id]) {
				continue;
			}
			mProjectileSpawnerComponent.mTimeSinceLastSpawn[spawnerIndex.Id] = 0.0f;

			var entity = mProjectileSpawnerComponent.GetOwner(spawnerIndex);
			var positionComplementIndex = mPositionComponent.GetComponentIndex(entity);
			var position = mPositionComponent.mPositions[positionComplementIndex.Id];

			var entityScale = mPositionComponent.mTransforms[positionComplementIndex.Id].localScale.y;
			// Half the sprite's height in world units is its local extent times the transform's y
			// scale.
			var spriteExtents = mPositionComponent.mTransforms[positionComplementIndex.Id].GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
			var facingComplementIndex = mFacingComponent.GetComponentIndexOptional(entity);
			var heightOffset = spriteExtents * entityScale;
			// Although the lookup is optional, its index is used directly, so spawners are
			// expected to own a facing component.
			if (mFacingComponent.mFacings[facingComplementIndex.Id] == Facing.OUTWARDS) {
				heightOffset = -heightOffset;
			}
			// Example: extents 0.5 and scale 2 give an offset of 1. An inward spawner starts at y
			// - 1 (toward the centre), and an outward one at y + 1.
			position.y -= heightOffset;
			var velocity = mProjectileSpawnerComponent.mProjectileVelocity[spawnerIndex.Id];
            var scale = mProjectileSpawnerComponent.mProjectileScale[spawnerIndex.Id];
            
            float distanceToTravel;
            // Inward shots cross the centre to the far side. Example: Radius 5 and y 4 give a
            // distance of 9. Outward shots only reach the ground at Radius, so y 4 gives a
            // distance of 1.
            if (mFacingComponent.mFacings[facingComplementIndex.Id] == Facing.INWARDS) {
                distanceToTravel = mLevelShape.Radius + position.y;
            } else {
                distanceToTravel = mLevelShape.Radius - position.y;
            }
            // Half the projectile's scaled height is subtracted so the lifetime ends when its edge
            // reaches the wall, not its centre. Example: distance 9, half-height 0.25, scale 2 and
            // velocity 3 give (9 - 0.5) / 3 ≈ 2.83 s.
            var timeTillHit = (distanceToTravel - GetProjectileHalfheight() * scale.y) / velocity;

            var entityDefinition = new EntityDefinition
            {
                entityType = EntityType.Projectile,
                scale = scale,
                velocity = velocity,
                entityLifetime = timeTillHit
            };

			var projectileEntity = mFactory.CreateEntity(entityDefinition, position);
			if (!projectileEntity.IsValid()) {
				return;
			}
			
			var projectileComplementIndex = mFacingComponent.GetComponentIndex(projectileEntity);
			mFacingComponent.mFacings[projectileComplementIndex.Id] = mFacingComponent.mFacings[facingComplementIndex.Id];

		    AudioPlayer.Instance.PlaySound(AudioClips.Instance.CannonShot);
        }
	}

    /// <summary>
    /// Reads the projectile prefab, indexed by the EntityType value, so the result is the unscaled
    /// half-height.
    /// </summary>
    private float GetProjectileHalfheight() {
        return mFactory.Prefabs.Entities[(int)EntityType.Projectile].GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
    }
}
