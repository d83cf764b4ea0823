/*
 * Converts each entity's polar position into its transform: x is the angle and y is the distance
 * from the centre.
 */
using System;
using RunAround.Utils;
using UnityEngine;

public class PositioningSystem : Processor {
	
	private PositionComponent mPositionComponent;

	public PositioningSystem(Scene scene) {
		mPositionComponent = scene.GetComponent<PositionComponent>();
	}

	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<PositionComponent>.Index();
			mainIndex < mPositionComponent.GetComponentCount();
			++mainIndex) {
			var position = mPositionComponent.mPositions[mainIndex.Id];
			var offset = new Vector2(Mathf.Cos(position.x), Mathf.Sin(position.x));
			var transform = mPositionComponent.mTransforms[mainIndex.Id];
			transform.localPosition = offset * position.y;
			// Rotation is stored in radians. The -90 degree offset turns the transform's local up
			// axis to (cos r, sin r), so rotation 0 points up along +x.
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, mPositionComponent.mRotations[mainIndex.Id] * Mathf.Rad2Deg - 90));
		}
	}
}
