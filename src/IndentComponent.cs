/*
 * Tracks, for up to 64 entities, an entity type and whether the entity has already been indented,
 * and raises an event naming the owning entity when a component is destroyed.
 */
using System;

public class IndentComponent : ComponentManager<IndentComponent> {
  public EntityType[] mEntityTypes = new EntityType[64];

  public bool[] mAlreadyIndentedFlags = new bool[64];

  /// <summary>
  /// Subscribers receive the owner, which is looked up while the component still exists; with no
  /// subscribers nothing is raised.
  /// </summary>
  public event Action<Entity> OnIndentComponentDestroyed;

  public IndentComponent(Scene scene) : base(scene, 64) {
  }

  protected override void OnComponentCreated(Index index) {
    // Only the flag is reset on creation; mEntityTypes keeps the slot's last value until written.
    mAlreadyIndentedFlags[index.Id] = false;
  }

  protected override void OnComponentDestroyed(Index index) {
    if (OnIndentComponentDestroyed != null) {
      OnIndentComponentDestroyed(GetOwner(index));
    }
  }

  protected override void MoveComponent(ComponentManager<IndentComponent>.Index source,
                                        ComponentManager<IndentComponent>.Index target) {
    mEntityTypes[target.Id] = mEntityTypes[source.Id];
    mAlreadyIndentedFlags[target.Id] = mAlreadyIndentedFlags[source.Id];
  }
}
