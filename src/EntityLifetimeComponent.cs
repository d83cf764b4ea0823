/*
 * Stores a remaining-lifetime value for each of up to 1024 entities; this class does not reset it
 * on creation.
 */
using System;

public class EntityLifetimeComponent : ComponentManager<EntityLifetimeComponent> {
  public float[] mLifetimeRemaining = new float[1024];

  public EntityLifetimeComponent(Scene scene) : base(scene, 1024) {
  }

  protected override void MoveComponent(ComponentManager<EntityLifetimeComponent>.Index source,
                                        ComponentManager<EntityLifetimeComponent>.Index target) {
    // A relocated entity keeps its remaining value.
    mLifetimeRemaining[target.Id] = mLifetimeRemaining[source.Id];
  }
}
