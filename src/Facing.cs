/// <summary>
/// Inward or outward facing; ProjectileComponent's projectiles fly by the entity's facing.
/// </summary>
public enum Facing
{
	INWARDS,
	OUTWARDS
}
