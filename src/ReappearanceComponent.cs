/// <summary>
/// Obstacles that vanish after their lifetime in seconds and may come back: the definition entity
/// they are spawned from again.
/// </summary>
public class ReappearanceComponent : ComponentManager<ReappearanceComponent>
{
	public float[] mLifetimeRemaining = new float[1];
	public Entity[] mDefinitionEntities = new Entity[1];

	public ReappearanceComponent(Scene scene)
		: base(scene)
	{
	}
}
