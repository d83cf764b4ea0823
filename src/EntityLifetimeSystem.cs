/*
 * Counts down each entity's remaining lifetime by the frame time and destroys every entity whose
 * lifetime reaches zero or below. Destruction happens in a second pass, after the countdown loop
 * has finished reading the lifetime component by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityLifetimeSystem : Processor {

	private EntityManager mEntityManager;
	private EntityLifetimeComponent mLifetimeComponent;
	/// <summary>
	/// Reused every frame. It is cleared at the end of RunFrame, so only the current frame's
	/// expired entities are ever destroyed.
	/// </summary>
	private List<Entity> mEntitiesToDestroy = new List<Entity>();

	public EntityLifetimeSystem(Scene scene) {
		mEntityManager = scene.GetEntityManager();
		
		mLifetimeComponent = scene.GetComponent<EntityLifetimeComponent>();
	}

	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<EntityLifetimeComponent>.Index(0); mainIndex < mLifetimeComponent.GetComponentCount(); ++mainIndex) {
			
			mLifetimeComponent.mLifetimeRemaining[mainIndex.Id] -= Time.deltaTime;
			if (mLifetimeComponent.mLifetimeRemaining[mainIndex.Id] <= 0.0f) {
				mEntitiesToDestroy.Add(mLifetimeComponent.GetOwner(mainIndex));
			}
		}
		
		foreach (var entity in mEntitiesToDestroy) {
			mEntityManager.DestroyEntity(entity);
		}
		
		mEntitiesToDestroy.Clear();
	}
}
