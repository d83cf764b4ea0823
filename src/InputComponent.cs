/*
 * Holds no data and has one slot, so it records only whether the single entity carries it; moving
 * copies nothing.
 */
using System;
using UnityEngine;

public class InputComponent : ComponentManager<InputComponent> {
  public InputComponent(Scene scene) : base(scene, 1) {
  }

  protected override void MoveComponent(ComponentManager<InputComponent>.Index source,
                                        ComponentManager<InputComponent>.Index target) {
  }
}
