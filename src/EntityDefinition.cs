using UnityEngine;

/// <summary>
/// Everything needed to create a level element, filled by LevelBuilder from the level file. A value
/// type: whoever changes a stored copy writes it back.
/// </summary>
public struct EntityDefinition
{
	public EntityType entityType;
	public Vector2 scale;
	public float velocity;
	public float entityLifetime;
	public float appearanceDelay;
	public float reappearanceDelay;
	public int reappearanceCount;
	public float indicatorDuration;
	public BlinkInterval indicatorBlinkIntervals;
	public float raiseGravity;
	public float fallGravity;
	public float jumpVelocity;
	public float jumpTerminationVelocity;
	public float jumpSpeedIncreaseFactor;
	public float jumpDelayInterval;
	public float projectileSpawningInterval;
	public float projectileVelocity;
	public Vector2 projectileScale;
	public float exitPosition;
	public float teleportationDuration;
	public int obstacleIndex;
}
