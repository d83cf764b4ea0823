/// <summary>
/// Computer-driven jumping: the pause on the ground between jumps, the time since landing and
/// whether the entity was grounded last frame.
/// </summary>
public class NpcInputComponent : ComponentManager<NpcInputComponent>
{
	public float[] mJumpDelayInterval = new float[1];
	public float[] mTimeSinceGrounding = new float[1];
	public bool[] mWasGrounded = new bool[1];

	public NpcInputComponent(Scene scene)
		: base(scene)
	{
	}

	protected override void OnComponentCreated(Index index)
	{
		mTimeSinceGrounding[index.Id] = 0;
		mWasGrounded[index.Id] = false;
	}
}
