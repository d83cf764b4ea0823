/*
 * Stores each entity's Facing for up to 1024 entities.
 */
using System;

public class FacingComponent : ComponentManager<FacingComponent> {
  public Facing[] mFacings = new Facing[1024];

  public FacingComponent(Scene scene) : base(scene, 1024) {
  }

  protected override void OnComponentCreated(Index index) {
    // New components face INWARDS until changed.
    mFacings[index.Id] = Facing.INWARDS;
  }

  protected override void MoveComponent(ComponentManager<FacingComponent>.Index source,
                                        ComponentManager<FacingComponent>.Index target) {
    mFacings[target.Id] = mFacings[source.Id];
  }
}
