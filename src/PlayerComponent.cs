/// <summary>
/// Marks the runner the user controls. The game assumes a single player, at index 0.
/// </summary>
public class PlayerComponent : ComponentManager<PlayerComponent>
{
	public PlayerComponent(Scene scene)
		: base(scene)
	{
	}
}
