/*
 * Fires the Open animation trigger on a teleport's animator when TeleportSystem reports that a
 * teleportation has started. It does no per-frame work: it subscribes in the constructor and
 * unsubscribes in OnDestroy.
 */
using RunAround.Utils;
using UnityEngine;

public class ObstacleAnimationSystem : Processor {
    private ObstacleAnimationComponent mObstacleAnimationComponent;
    private TeleportSystem mTeleportSystem;

    public ObstacleAnimationSystem(Scene scene) {
        mObstacleAnimationComponent = scene.GetComponent<ObstacleAnimationComponent >();
        mTeleportSystem = scene.GetSystem<TeleportSystem>();
        mTeleportSystem.OnTeleportationStart += OnTeleportationStart;
    }

    public override void OnDestroy() {
        mTeleportSystem.OnTeleportationStart -= OnTeleportationStart;
    }

    public override void RunFrame () {
    }

    private void OnTeleportationStart(Entity teleportEntity) {
        // The teleport entity must own an obstacle animation component for this lookup.
        var teleportIndex = mObstacleAnimationComponent.GetComponentIndex(teleportEntity);
        var animator = mObstacleAnimationComponent.mAnimators[teleportIndex.Id];
        animator.SetTrigger("Open");
    }
}
