/*
 * Stores each entity's x position from the previous frame, which StepsSoundSystem uses to detect
 * movement.
 */
using UnityEngine;

public class StepsSoundComponent : ComponentManager<StepsSoundComponent>
{
    public float[] mLastPositions = new float[1];

    public StepsSoundComponent(Scene scene)
        : base(scene)
    {
    }
}
