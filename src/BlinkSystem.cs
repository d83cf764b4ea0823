/*
 * Each frame, advances a timer for every blinking entity and shows or hides all SpriteRenderers
 * under that entity's transform. Sprites are visible for the first `on` seconds of each on+off
 * cycle and hidden for the rest. Every blink entity is expected to also have a position component.
 */
using UnityEngine;

public class BlinkSystem : Processor {
    private BlinkComponent mBlinkComponent;
    private PositionComponent mPositionComponent;

    public BlinkSystem(Scene scene) {
        mBlinkComponent = scene.GetComponent<BlinkComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
    }

    public override void RunFrame() {
        for (var blinkIndex = new ComponentManager<BlinkComponent>.Index(0); blinkIndex < mBlinkComponent.GetComponentCount(); blinkIndex++) {

            var entity = mBlinkComponent.GetOwner(blinkIndex);
            var positionIndex = mPositionComponent.GetComponentIndex(entity);

            mBlinkComponent.mTime[blinkIndex.Id] += Time.deltaTime;

            var blinkInterval = mBlinkComponent.mBlinkIntervals[blinkIndex.Id];

            // With on 0.5 and off 0.25 the cycle is 0.75: at time 1.0 the phase is 0.25, so
            // sprites show; at 1.3 it is 0.55, so they hide.
            var phaseTime = mBlinkComponent.mTime[blinkIndex.Id] % (blinkInterval.on + blinkInterval.off);
            var shouldEnable = phaseTime < blinkInterval.on;

            var spriteRenderers = mPositionComponent.mTransforms[positionIndex.Id].gameObject.GetComponentsInChildren<SpriteRenderer>();

            foreach (var spriteRenderer in spriteRenderers) {
                spriteRenderer.enabled = shouldEnable;
            }
        }
    }
}
