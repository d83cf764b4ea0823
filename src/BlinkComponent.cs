/*
 * Stores blink state for up to 1024 entities in arrays indexed by slot id.
 */
using System;

public class BlinkComponent : ComponentManager<BlinkComponent> {
  public float[] mTime = new float[1024];

  public BlinkInterval[] mBlinkIntervals = new BlinkInterval[1024];

  public BlinkComponent(Scene scene) : base(scene, 1024) {
  }

  /// <summary>
  /// New components start at time 0 with half a second on and half a second off.
  /// </summary>
  protected override void OnComponentCreated(Index index) {
    mTime[index.Id] = 0;
    mBlinkIntervals[index.Id] = new BlinkInterval {
      on = 0.5f,
      off = 0.5f
    };
  }

  protected override void MoveComponent(ComponentManager<BlinkComponent>.Index source,
                                        ComponentManager<BlinkComponent>.Index target) {
    // Copies the slot's data when the base moves a component to another slot.
    mTime[target.Id] = mTime[source.Id];
    mBlinkIntervals[target.Id] = mBlinkIntervals[source.Id];
  }
}
