using UnityEngine;

/// <summary>
/// The player's speed (radians per second, the sign giving the direction), scale and jump, filled by
/// LevelBuilder from the level file.
/// </summary>
public struct PlayerDefinition
{
	public float velocity;
	public Vector2 scale;
	public float jumpVelocity;
	public float jumpTerminationVelocity;
	public float jumpSpeedIncreaseFactor;
	public float raiseGravity;
	public float fallGravity;
}
