/// <summary>
/// Radial speed of a projectile; the entity's facing decides whether it flies inwards or outwards.
/// </summary>
public class ProjectileComponent : ComponentManager<ProjectileComponent>
{
	public float[] mVelocities = new float[1];

	public ProjectileComponent(Scene scene)
		: base(scene)
	{
	}
}
