/*
 * Keeps, for each of up to 1024 entities, a dictionary of contacts keyed by entity with an integer
 * value.
 */
using System;
using System.Collections.Generic;

public class ColliderComponent : ComponentManager<ColliderComponent> {
  public Dictionary<Entity, int>[] mContacts = new Dictionary<Entity, int>[1024];

  public ColliderComponent(Scene scene) : base(scene, 1024) {
  }

  protected override void OnComponentCreated(Index index) {
    mContacts[index.Id] = new Dictionary<Entity, int>();
  }

  protected override void OnComponentDestroyed(Index index) {
    // Cleared on destruction so the slot no longer holds the old contacts.
    mContacts[index.Id] = null;
  }

  protected override void MoveComponent(Index source, Index target) {
    // The target takes the same dictionary object, not a copy.
    mContacts[target.Id] = mContacts[source.Id];
  }
}
