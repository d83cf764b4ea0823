/*
 * Revolution state stored per entity for the tutorial: the x position from the previous frame and
 * the x at which a revolution counts as finished, both read by TutorialSystem.
 */
using System;
using UnityEngine;

public class TutorialRevolutionComponent : ComponentManager<TutorialRevolutionComponent>
{
    public float[] mLastPositions = new float[1];
    public float[] mEndingPositions = new float[1];

    public TutorialRevolutionComponent(Scene scene)
        : base(scene, 1)
    {
    }

    protected override void MoveComponent(ComponentManager<TutorialRevolutionComponent>.Index source, ComponentManager<TutorialRevolutionComponent>.Index target)
    {
    }
}
