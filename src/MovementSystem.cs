/*
 * Advances each moving entity's angle around the level by its perimeter velocity times the frame
 * time, then wraps the result by 2π.
 */
using UnityEngine;
using RunAround.Utils;

public class MovementSystem : Processor {
	
	private LevelShape mLevelShape;
	private MovementComponent mMovementComponent;
	private PositionComponent mPositionComponent;
	private JumpComponent mJumpComponent;

	public MovementSystem(Scene scene) {
		mLevelShape = scene.GetObject<LevelShape>();
		mMovementComponent = scene.GetComponent<MovementComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
		mJumpComponent = scene.GetComponent<JumpComponent>();
	}

	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<MovementComponent>.Index();
		     mainIndex < mMovementComponent.GetComponentCount();
		     ++mainIndex) {
			
			var entity = mMovementComponent.GetOwner(mainIndex);
			var complementIndex = mPositionComponent.GetComponentIndex(entity);
			var position = mPositionComponent.mPositions[complementIndex.Id];

			//An entity moves faster when it is higher above the surface.
			var heightFactor = 1f;
			var jumpIndex = mJumpComponent.GetComponentIndexOptional(entity);
			// Only entities with a jump component get the boost. The y check keeps the division
			// away from zero.
			if (jumpIndex.IsValid() && position.y > 0.0001f) {
				// y is the distance from the centre and Radius is the ground, so a smaller y means
				// higher. Example: Radius 5, y 4 and factor 0.5 give (1.25 - 1) * 0.5 + 1 = 1.125.
				// On the ground, y = Radius gives exactly 1.
				heightFactor = (mLevelShape.Radius / position.y - 1) * mJumpComponent.mJumpSpeedIncreaseFactor[jumpIndex.Id] + 1;
			}

			var adjustedVelocity = mMovementComponent.mPerimeterVelocities[mainIndex.Id] * heightFactor;
			position.x += adjustedVelocity * Time.deltaTime;
			position.x = position.x.Wrap(2*Mathf.PI);
			
			mPositionComponent.mPositions[complementIndex.Id] = position;
		}
	}
}
