using System;
using System.Collections.Generic;

/// <summary>
/// Registry of one ECS world: shared objects, component managers and systems, each found by the
/// type argument it was added under, plus the world's entity manager.
/// </summary>
public class Scene
{
	private EntityManager mEntityManager = new EntityManager();
	private Dictionary<Type, object> mObjects = new Dictionary<Type, object>();
	private Dictionary<Type, object> mComponents = new Dictionary<Type, object>();
	private Dictionary<Type, object> mSystems = new Dictionary<Type, object>();
	private List<Processor> mOrderedSystems = new List<Processor>();

	public void AddObject<T>(T obj)
	{
		mObjects[typeof(T)] = obj;
	}

	public T GetObject<T>()
	{
		return Find<T>(mObjects);
	}

	/// <summary>
	/// Destroying an entity then removes its component from this manager too. DestroyComponent is
	/// only called when the entity has the component, since overrides such as TeleportComponent's
	/// raise their event for any entity they are given.
	/// </summary>
	public void AddComponent<T>(T manager) where T : ComponentManager<T>
	{
		mComponents[typeof(T)] = manager;
		mEntityManager.AddComponentDestroyer(entity =>
		{
			if (manager.GetComponentIndexOptional(entity).IsValid())
			{
				manager.DestroyComponent(entity);
			}
		});
	}

	public T GetComponent<T>() where T : ComponentManager<T>
	{
		return Find<T>(mComponents);
	}

	/// <summary>
	/// The system can be fetched as soon as this returns, so later systems may look it up in their
	/// constructors.
	/// </summary>
	public void AddSystem<T>(T system) where T : Processor
	{
		mSystems[typeof(T)] = system;
		mOrderedSystems.Add(system);
	}

	public T GetSystem<T>() where T : Processor
	{
		return Find<T>(mSystems);
	}

	public EntityManager GetEntityManager()
	{
		return mEntityManager;
	}

	/// <summary>
	/// Runs every system once, in the order the systems were added.
	/// </summary>
	public void RunFrame()
	{
		foreach (Processor system in mOrderedSystems)
		{
			system.RunFrame();
		}
	}

	/// <summary>
	/// Lets every system unsubscribe from the events it subscribed to, when the scene is torn down.
	/// </summary>
	public void OnDestroy()
	{
		foreach (Processor system in mOrderedSystems)
		{
			system.OnDestroy();
		}
	}

	/// <summary>
	/// Gives default(T) when nothing was added under T.
	/// </summary>
	private static T Find<T>(Dictionary<Type, object> entries)
	{
		object entry;
		return entries.TryGetValue(typeof(T), out entry) ? (T)entry : default(T);
	}
}
