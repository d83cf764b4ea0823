/*
 * Holds a particle system for a single slot; capacity is one entity, and moving a component copies
 * nothing.
 */
using UnityEngine;

public class DirtTrailComponent : ComponentManager<DirtTrailComponent> {
  public ParticleSystem[] mParticleSystems = new ParticleSystem[1];

  public DirtTrailComponent(Scene scene) : base(scene, 1) {
  }

  protected override void MoveComponent(ComponentManager<DirtTrailComponent>.Index source,
                                        ComponentManager<DirtTrailComponent>.Index target) {
  }
}
