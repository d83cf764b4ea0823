/*
 * Marker component with no data of its own; ReboundSystem looks for entities that own it.
 */
using UnityEngine;

public class ReboundComponent : ComponentManager<ReboundComponent>
{
    public ReboundComponent(Scene scene)
        : base(scene)
    {
    }
}
