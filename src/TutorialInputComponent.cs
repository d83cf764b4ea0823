using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scripted jump input for the tutorial; the 1 passed to base is its capacity.
/// </summary>
public class TutorialInputComponent : ComponentManager<TutorialInputComponent>
{
    public struct JumpRange
    {
        public float initiationAngle;
        public float terminationAngle;
    }

    /// <summary>
    /// Each entry is a list of angle ranges in radians; a range where initiation &gt; termination
    /// wraps through 0.
    /// </summary>
    public List<JumpRange>[] mJumpRanges = new List<JumpRange>[1];

    public TutorialInputComponent(Scene scene)
        : base(scene, 1)
    {
    }

    /// <summary>
    /// Left empty, so component data is not moved when indices shift.
    /// </summary>
    protected override void MoveComponent(ComponentManager<TutorialInputComponent>.Index source, ComponentManager<TutorialInputComponent>.Index target)
    {
    }
}
