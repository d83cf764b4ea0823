/// <summary>
/// Speed along the rim in radians per second; the sign gives the running direction.
/// </summary>
public class MovementComponent : ComponentManager<MovementComponent>
{
	public float[] mPerimeterVelocities = new float[1];

	public MovementComponent(Scene scene)
		: base(scene)
	{
	}
}
