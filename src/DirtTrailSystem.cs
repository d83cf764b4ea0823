/*
 * Each frame, turns a dirt-trail particle emitter on while its entity's physics component reports
 * it grounded, and off otherwise. Each dirt-trail entity is expected to also have a physics
 * component.
 */
using UnityEngine;

public class DirtTrailSystem : Processor {
    private DirtTrailComponent mDirtTrailComponent;
    private PhysicsComponent mPhysicsComponent;

    public DirtTrailSystem(Scene scene) {
        mDirtTrailComponent = scene.GetComponent<DirtTrailComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
    }

    public override void RunFrame() {
        for (var dirtTrailIndex = new ComponentManager<DirtTrailComponent>.Index(0); dirtTrailIndex < mDirtTrailComponent.GetComponentCount(); dirtTrailIndex++) {

            var entity = mDirtTrailComponent.GetOwner(dirtTrailIndex);
            var physicsIndex = mPhysicsComponent.GetComponentIndex(entity);

            // The emission module is a struct, but it points at the live particle system, so
            // setting enabled on this local copy takes effect.
            var emission = mDirtTrailComponent.mParticleSystems[dirtTrailIndex.Id].emission;

            emission.enabled = mPhysicsComponent.mIsGrounded[physicsIndex.Id];
        }
    }
}
