using UnityEngine;

/// <summary>
/// Cannons: seconds between shots, the speed and scale of their projectiles, and the time since the
/// last shot, which starts at zero.
/// </summary>
public class ProjectileSpawnerComponent : ComponentManager<ProjectileSpawnerComponent>
{
	public float[] mSpawnInterval = new float[1];
	public float[] mProjectileVelocity = new float[1];
	public Vector2[] mProjectileScale = new Vector2[1];
	public float[] mTimeSinceLastSpawn = new float[1];

	public ProjectileSpawnerComponent(Scene scene)
		: base(scene)
	{
	}

	protected override void OnComponentCreated(Index index)
	{
		mTimeSinceLastSpawn[index.Id] = 0;
	}
}
