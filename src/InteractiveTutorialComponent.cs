/// <summary>
/// Holds tutorial state for each entity in three parallel arrays, indexed by a component index: the
/// current step of the tutorial sequence, whether input is active, and a position at which input is
/// to be deactivated. A new component starts at WaitAndShowTapMessage with input off. SetState and
/// ActivateInput write single slots. When the manager relocates a component, MoveComponent copies
/// all three slots from the source index to the target index.
/// </summary>
public class InteractiveTutorialComponent : ComponentManager<InteractiveTutorialComponent>
{
    public enum State
    {
        WaitAndShowTapMessage,
        FreezeBeforeObstacle,
        WaitForTap,
        WaitForObstacleToDisappear,
        FreezeBeforeLargeObstacle,
        WaitAndShowLongTapMessage,
        WaitForLongTap,
        WaitForHighJumpCompletion,
        InterruptedHighJump,
        WaitForLargeObstacleToDisappear,
        WaitForTouchRelease,
        WaitForTapAfterObstacleDisappearance,
        Finished
    }

    /// <summary>
    /// Each array starts with one slot, matching the 1 passed to the base constructor.
    /// </summary>
    public State[] mStates = new State[1];
    public float[] mInputDeactivationPosition = new float[1];
    public bool[] mInputActive = new bool[1];

    public InteractiveTutorialComponent(Scene scene) : base (scene, 1)
    {
    }

    public void SetState(Index index, State state)
    {
        mStates[index.Id] = state;
    }

    /// <summary>
    /// The position is stored before the flag is raised, so any reader that checks the flag finds
    /// the position already set.
    /// </summary>
    public void ActivateInput(Index index, float inputDeactivationPosition)
    {
        mInputDeactivationPosition[index.Id] = inputDeactivationPosition;
        mInputActive[index.Id] = true;
    }

    /// <summary>
    /// The deactivation position is not reset here, so it keeps whatever the slot last held until
    /// ActivateInput writes it.
    /// </summary>
    protected override void OnComponentCreated(Index index)
    {
        mStates[index.Id] = State.WaitAndShowTapMessage;
        mInputActive[index.Id] = false;
    }

    protected override void MoveComponent(Index source, Index target)
    {
        mStates[target.Id] = mStates[source.Id];
        mInputDeactivationPosition[target.Id] = mInputDeactivationPosition[source.Id];
        mInputActive[target.Id] = mInputActive[source.Id];
    }
}
