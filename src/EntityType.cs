/// <summary>
/// Level element types, in the order of EntityUtils.ENTITY_TYPES and of the prefab arrays.
/// </summary>
public enum EntityType
{
	Triangle,
	Circle,
	Rectangle,
	Cannon,
	Projectile,
	PerimeterCannon,
	Rebound,
	Teleport,
	TeleportExit,
	/// <summary>
	/// The triangle obstacle, as the tutorial calls it.
	/// </summary>
	Spike = Triangle
}
