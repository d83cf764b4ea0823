/*
 * Maps each of up to 1024 entities to its EntityDefinition.
 */
using System;

public class EntityDefinitionComponent : ComponentManager<EntityDefinitionComponent> {
  /// <summary>
  /// Nothing in this class resets a slot on creation, so a new component sees the slot's last value
  /// until it is written.
  /// </summary>
  public EntityDefinition[] mEntityDefinitions = new EntityDefinition[1024];

  public EntityDefinitionComponent(Scene scene) : base(scene, 1024) {
  }

  protected override void MoveComponent(ComponentManager<EntityDefinitionComponent>.Index source,
                                        ComponentManager<EntityDefinitionComponent>.Index target) {
    mEntityDefinitions[target.Id] = mEntityDefinitions[source.Id];
  }
}
