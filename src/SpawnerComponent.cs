using UnityEngine;

/// <summary>
/// Per-spawner data: the definition entity to spawn, then the appearance and warning countdowns in
/// seconds.
/// </summary>
public class SpawnerComponent : ComponentManager<SpawnerComponent>
{
    /// <summary>
    /// Arrays are allocated at size 1; the base class grows them as components are created.
    /// </summary>
    public Entity[] mDefinitionEntities = new Entity[1];
    public float[] mRemainingAppearanceDelay = new float[1];
    public float[] mRemainingWarningDelay = new float[1];

    public SpawnerComponent(Scene scene)
        : base(scene)
    {
    }
}
