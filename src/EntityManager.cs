using System;
using System.Collections.Generic;

/// <summary>
/// Hands out entities and destroys them together with their components in every component manager
/// added to the scene. The id of a destroyed entity is reused under the next generation.
/// </summary>
public class EntityManager
{
	/// <summary>
	/// Current generation per id; id 0 is the invalid one and is never handed out.
	/// </summary>
	private List<int> mGenerations = new List<int> { 0 };
	private Stack<int> mFreeIds = new Stack<int>();
	private HashSet<Entity> mLiveEntities = new HashSet<Entity>();
	private List<Action<Entity>> mComponentDestroyers = new List<Action<Entity>>();

	public Entity CreateEntity()
	{
		int id;
		if (mFreeIds.Count > 0)
		{
			id = mFreeIds.Pop();
		}
		else
		{
			id = mGenerations.Count;
			mGenerations.Add(0);
		}
		Entity entity = new Entity(id, mGenerations[id]);
		mLiveEntities.Add(entity);
		return entity;
	}

	/// <summary>
	/// Removes the entity's components from every manager that has one, through its DestroyComponent,
	/// so overrides and destruction hooks run. The entity counts as dead from the start, so hooks may destroy
	/// other entities, or this one again; destroying a dead or stale entity does nothing.
	/// </summary>
	public void DestroyEntity(Entity entity)
	{
		if (!mLiveEntities.Remove(entity))
		{
			return;
		}
		foreach (Action<Entity> destroyComponent in mComponentDestroyers)
		{
			destroyComponent(entity);
		}
		mGenerations[entity.Id]++;
		mFreeIds.Push(entity.Id);
	}

	public void DestroyAllEntities()
	{
		foreach (Entity entity in new List<Entity>(mLiveEntities))
		{
			DestroyEntity(entity);
		}
	}

	/// <summary>
	/// Called by Scene.AddComponent for each component manager.
	/// </summary>
	public void AddComponentDestroyer(Action<Entity> destroyComponent)
	{
		mComponentDestroyers.Add(destroyComponent);
	}
}
