/// <summary>
/// The angle seen last frame by an entity that fills the line while it runs on the ground.
/// </summary>
public class LineFillerComponent : ComponentManager<LineFillerComponent>
{
	public float[] mLastPositions = new float[1];

	public LineFillerComponent(Scene scene)
		: base(scene)
	{
	}
}
