/*
 * Applies gravity to each physics entity's vertical velocity, moves its y by that velocity and
 * clamps y at the level radius, which acts as the ground. y grows toward the ground, so a negative
 * velocity moves the entity upward. The grounded flag is recomputed every frame from the clamped
 * y, and JumpSystem reads it.
 */
using UnityEngine;

public class PhysicsSystem : Processor {
	
	private LevelShape mLevelShape;
	private PositionComponent mPositionComponent;
	private PhysicsComponent mPhysicsComponent;
	private JumpComponent mJumpComponent;
	
	public PhysicsSystem(Scene scene) {
		mLevelShape = scene.GetObject<LevelShape>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
		mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
		mJumpComponent = scene.GetComponent<JumpComponent>();
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<PhysicsComponent>.Index();
			mainIndex < mPhysicsComponent.GetComponentCount();
			++mainIndex) {
				
			var entity = mPhysicsComponent.GetOwner(mainIndex);
			var complementaryIndex = mPositionComponent.GetComponentIndex(entity);

			float terminationVelocity = 0f;
			var jumpIndex = mJumpComponent.GetComponentIndexOptional(entity);
			if (jumpIndex.IsValid()) {
				terminationVelocity = mJumpComponent.mJumpTerminationVelocity[jumpIndex.Id];
			}
			// Raise gravity applies while the entity is rising at least as fast as the termination
			// velocity; otherwise fall gravity applies. Example with termination 3: a velocity of
			// -5 uses raise gravity, and -2 uses fall gravity. Entities without a jump component
			// use 0, so zero or upward velocity uses raise gravity.
			if (mPhysicsComponent.mVerticalVelocities[mainIndex.Id] <= -terminationVelocity) {
				mPhysicsComponent.mVerticalVelocities[mainIndex.Id] += mPhysicsComponent.mRaiseGravities[mainIndex.Id] * Time.deltaTime;
			}
			else {
				mPhysicsComponent.mVerticalVelocities[mainIndex.Id] += mPhysicsComponent.mFallGravities[mainIndex.Id] * Time.deltaTime;
			}
			
			var position = mPositionComponent.mPositions[complementaryIndex.Id];
			position.y += mPhysicsComponent.mVerticalVelocities[mainIndex.Id] * Time.deltaTime;
			position.y = Mathf.Min(position.y, mLevelShape.Radius);
			mPositionComponent.mPositions[complementaryIndex.Id] = position;
			
			// Anything within 0.03 of the radius counts as grounded. A falling entity is clamped
			// to exactly Radius, so it always meets this test when it lands.
			mPhysicsComponent.mIsGrounded[mainIndex.Id] = position.y >= mLevelShape.Radius - 0.03;
		}
	}
}
