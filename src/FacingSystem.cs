/*
 * Sets each facing entity's rotation from its angle on the circle, and turns it half a turn
 * further when it faces inwards.
 */
using UnityEngine;

public class FacingSystem : Processor {

	private FacingComponent mFacingComponent;
	private PositionComponent mPositionComponent;

	public FacingSystem(Scene scene) {
		mFacingComponent = scene.GetComponent<FacingComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
	}

	override public void RunFrame() {
		for (var facingIndex = new ComponentManager<FacingComponent>.Index(0);
			facingIndex < mFacingComponent.GetComponentCount();
			++facingIndex) {
			
			var entity = mFacingComponent.GetOwner(facingIndex);
			var positionIndex = mPositionComponent.GetComponentIndex(entity);
			// The x of a position is the angle around the level. Example: x = π/2 gives rotation
			// π/2 facing outwards, or about -1.57 facing inwards. The result is not wrapped, so it
			// can be negative.
			var angle = mPositionComponent.mPositions[positionIndex.Id].x;
			if (mFacingComponent.mFacings[facingIndex.Id] == Facing.INWARDS) {
				angle -= Mathf.PI;
			}
			mPositionComponent.mRotations[positionIndex.Id] = angle;
		}
	}
}
