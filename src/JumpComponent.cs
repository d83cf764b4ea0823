/// <summary>
/// Jump state flags and parameters per entity: the jump velocity (upwards), the termination
/// velocity that releasing early cuts the rise to, and how much faster the entity runs when high.
/// New components start with no flags and default parameters, which the creator usually overrides.
/// </summary>
public class JumpComponent : ComponentManager<JumpComponent>
{
	private const float DEFAULT_JUMP_VELOCITY = 2.4f;
	private const float DEFAULT_JUMP_TERMINATION_VELOCITY = 0.2f;

	public JumpInfo[] mJumpInfo = new JumpInfo[1];
	public float[] mJumpVelocity = new float[1];
	public float[] mJumpTerminationVelocity = new float[1];
	public float[] mJumpSpeedIncreaseFactor = new float[1];

	public JumpComponent(Scene scene)
		: base(scene)
	{
	}

	protected override void OnComponentCreated(Index index)
	{
		mJumpInfo[index.Id] = JumpInfo.Nothing;
		mJumpVelocity[index.Id] = DEFAULT_JUMP_VELOCITY;
		mJumpTerminationVelocity[index.Id] = DEFAULT_JUMP_TERMINATION_VELOCITY;
		mJumpSpeedIncreaseFactor[index.Id] = 0;
	}
}
