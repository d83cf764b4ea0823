/*
 * Counts down each entity's remaining lifetime by the frame's delta time, then destroys every
 * owner whose lifetime has reached zero or below in that same frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class LifetimeSystem : Processor
{
	private EntityManager mEntityManager;
	private EntityLifetimeComponent mLifetimeComponent;

	private List<Entity> mEntitiesToDestroy = new List<Entity>();

	public LifetimeSystem(Scene scene)
	{
		mEntityManager = scene.GetEntityManager();
		mLifetimeComponent = scene.GetComponent<EntityLifetimeComponent>();
	}

	public override void RunFrame()
	{
		for (ComponentManager<EntityLifetimeComponent>.Index i = new ComponentManager<EntityLifetimeComponent>.Index(0);
			i < mLifetimeComponent.GetComponentCount(); ++i)
		{
			mLifetimeComponent.mLifetimeRemaining[i.Id] -= Time.deltaTime;

			if (mLifetimeComponent.mLifetimeRemaining[i.Id] <= 0.0f)
			{
				mEntitiesToDestroy.Add(mLifetimeComponent.GetOwner(i));
			}
		}

		// Owners are collected during the scan and destroyed only afterwards, so the component
		// loop finishes before any entity is removed.
		foreach (var entity in mEntitiesToDestroy)
		{
			mEntityManager.DestroyEntity(entity);
		}

		mEntitiesToDestroy.Clear();
	}
}
