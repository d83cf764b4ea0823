/// <summary>
/// Radial motion per entity. Negative velocity is up, towards the centre. Raise gravity applies while
/// rising faster than the jump termination velocity, fall gravity otherwise. New components start
/// at rest with default gravities, which the creator usually overrides.
/// </summary>
public class PhysicsComponent : ComponentManager<PhysicsComponent>
{
	/// <summary>
	/// Used by the tutorial player, whose creator sets no jump. With the jump defaults a held jump
	/// rises about 0.6 units in half a second and falls back in about 0.35 seconds.
	/// </summary>
	private const float DEFAULT_RAISE_GRAVITY = 4.8f;
	private const float DEFAULT_FALL_GRAVITY = 9.6f;

	public float[] mVerticalVelocities = new float[1];
	public float[] mRaiseGravities = new float[1];
	public float[] mFallGravities = new float[1];
	public bool[] mIsGrounded = new bool[1];

	public PhysicsComponent(Scene scene)
		: base(scene)
	{
	}

	protected override void OnComponentCreated(Index index)
	{
		mVerticalVelocities[index.Id] = 0;
		mRaiseGravities[index.Id] = DEFAULT_RAISE_GRAVITY;
		mFallGravities[index.Id] = DEFAULT_FALL_GRAVITY;
		mIsGrounded[index.Id] = false;
	}
}
