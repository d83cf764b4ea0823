/*
 * Records the ground covered by line-filler entities into LevelProgress as one span per frame,
 * from the previous angle to the current one, but only while the entity is grounded. The previous
 * angle is updated every frame whether or not the entity is airborne. As a result, the first span
 * after a jump starts where the entity lands. Snap resets the stored angle to the current
 * position.
 */
using UnityEngine;

public class LineFillerSystem : Processor {

	private LineFillerComponent mLineFillerComponent;
	private PositionComponent mPositionComponent;
	private PhysicsComponent mPhysicsComponent;
	private LevelProgress mLevelProgress;

	public LineFillerSystem(Scene scene) {
		mLineFillerComponent = scene.GetComponent<LineFillerComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
		mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
		mLevelProgress = scene.GetObject<LevelProgress>();
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<LineFillerComponent>.Index(0); mainIndex < mLineFillerComponent.GetComponentCount(); ++mainIndex) {
			var entity = mLineFillerComponent.GetOwner(mainIndex);
			var complementaryIndex = mPositionComponent.GetComponentIndex(entity);
			var position = mPositionComponent.mPositions[complementaryIndex.Id];
			var lastPosition = mLineFillerComponent.mLastPositions[mainIndex.Id];
			
			mLineFillerComponent.mLastPositions[mainIndex.Id] = position.x;

			var physicsDataIndex = mPhysicsComponent.GetComponentIndex(entity);
			if (mPhysicsComponent.mIsGrounded[physicsDataIndex.Id]) {
				mLevelProgress.AddSpan(lastPosition, position.x);
			}
		}
	}

	/// <summary>
	/// Call this after an entity's position has been set directly, so that the next span does not
	/// stretch across the skipped arc.
	/// </summary>
	public void Snap(Entity entity) {
		var mainIndex = mLineFillerComponent.GetComponentIndex(entity);
		var complementaryIndex = mPositionComponent.GetComponentIndex(entity);
		mLineFillerComponent.mLastPositions[mainIndex.Id] = mPositionComponent.mPositions[complementaryIndex.Id].x;
	}

	/// <summary>
	/// Adds half a turn modulo a full turn. Example: 4.0 gives 7.14 % 6.28 ≈ 0.86. C# % keeps the
	/// sign of its left operand, so -4.0 gives about -0.86.
	/// </summary>
	private static float CalculateOppositeAngle(float angle)
	{
		return (angle + Mathf.PI) % (2 * Mathf.PI);
	}
}
