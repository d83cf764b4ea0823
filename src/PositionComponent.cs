using UnityEngine;

/// <summary>
/// Polar position per entity: x is the angle in radians and y the distance from the centre, the rim
/// being at the level radius. Also the rotation in radians and the transform that shows the entity;
/// destroying the component destroys that game object.
/// </summary>
public class PositionComponent : ComponentManager<PositionComponent>
{
	public Vector2[] mPositions = new Vector2[1];
	public float[] mRotations = new float[1];
	public Transform[] mTransforms = new Transform[1];

	public PositionComponent(Scene scene)
		: base(scene)
	{
	}

	/// <summary>
	/// Clears a reused slot, so an entity rolled back before its transform was set does not destroy
	/// the game object of the component that last used the slot.
	/// </summary>
	protected override void OnComponentCreated(Index index)
	{
		mPositions[index.Id] = Vector2.zero;
		mRotations[index.Id] = 0;
		mTransforms[index.Id] = null;
	}

	protected override void OnComponentDestroyed(Index index)
	{
		if (mTransforms[index.Id] != null)
		{
			Object.Destroy(mTransforms[index.Id].gameObject);
		}
	}
}
