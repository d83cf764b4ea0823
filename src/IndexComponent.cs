/*
 * Stores one integer index per entity for up to 1024 entities.
 */
using System;

public class IndexComponent : ComponentManager<IndexComponent> {
  public int[] mIndices = new int[1024];

  public IndexComponent(Scene scene) : base(scene, 1024) {
  }

  protected override void OnComponentCreated(Index index) {
    // Holds -1 until an index is assigned.
    mIndices[index.Id] = -1;
  }

  protected override void MoveComponent(Index source, Index target) {
    mIndices[target.Id] = mIndices[source.Id];
  }
}
