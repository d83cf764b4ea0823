/// <summary>
/// Marks entities that kill the player on contact, with their obstacle type.
/// </summary>
public class KillComponent : ComponentManager<KillComponent>
{
	public EntityType[] mEntityTypes = new EntityType[1];

	public KillComponent(Scene scene)
		: base(scene)
	{
	}
}
