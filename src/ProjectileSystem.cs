/*
 * Moves each projectile radially by its velocity each frame. Outward-facing projectiles move away
 * from the centre, and inward-facing ones move toward it. The system does no bounds check of its
 * own.
 */
using RunAround.Utils;
using UnityEngine;

public class ProjectileSystem : Processor {
	
	private ProjectileComponent mProjectileComponent;
	private PositionComponent mPositionComponent;
	private FacingComponent mFacingComponent;

	public ProjectileSystem(Scene scene) {
		mProjectileComponent = scene.GetComponent<ProjectileComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
		mFacingComponent = scene.GetComponent<FacingComponent>();
	}
	
	override public void RunFrame() {
		for (var projectileIndex = new ComponentManager<ProjectileComponent>.Index(0); projectileIndex < mProjectileComponent.GetComponentCount(); ++projectileIndex) {
			var entity = mProjectileComponent.GetOwner(projectileIndex);
			var positionComplementIndex = mPositionComponent.GetComponentIndex(entity);
			var facingComplementIndex = mFacingComponent.GetComponentIndex(entity);
			var velocity = mProjectileComponent.mVelocities[projectileIndex.Id];
			// An inward projectile's y decreases, passes zero and goes negative beyond the centre.
			// PositioningSystem multiplies the direction by this negative y, so it draws the
			// projectile on the far side.
			if (mFacingComponent.mFacings[facingComplementIndex.Id] == Facing.INWARDS) {
				velocity = -velocity;
			}
			
			mPositionComponent.mPositions[positionComplementIndex.Id].y += velocity * Time.deltaTime;
		}
	}
}
