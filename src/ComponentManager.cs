using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Base of every component manager. The components of one kind sit densely in slots 0 to count - 1
/// of the derived manager's public arrays, one slot per owning entity; destroying one moves the last
/// component into the freed slot. A manager built with a capacity holds at most that many
/// components; one built without grows its arrays as components are created.
/// </summary>
public abstract class ComponentManager<T> where T : ComponentManager<T>
{
	/// <summary>
	/// Slot of a component in the manager's arrays. Id -1 is invalid; new Index() is slot 0.
	/// </summary>
	public struct Index
	{
		public readonly int Id;

		public Index(int id)
		{
			Id = id;
		}

		public bool IsValid()
		{
			return Id >= 0;
		}

		public static Index operator ++(Index index)
		{
			return new Index(index.Id + 1);
		}

		public static bool operator <(Index left, Index right)
		{
			return left.Id < right.Id;
		}

		public static bool operator >(Index left, Index right)
		{
			return left.Id > right.Id;
		}

		public static implicit operator Index(int id)
		{
			return new Index(id);
		}
	}

	private static readonly Index INVALID_INDEX = new Index(-1);

	private bool mIsGrowable;
	private int mCount;
	private Entity[] mOwners;
	private Dictionary<Entity, int> mSlots = new Dictionary<Entity, int>();
	/// <summary>
	/// The derived manager's public array fields, one element per slot; grown and moved together.
	/// </summary>
	private FieldInfo[] mArrayFields;

	protected ComponentManager(Scene scene)
		: this(scene, 1)
	{
		mIsGrowable = true;
	}

	protected ComponentManager(Scene scene, int capacity)
	{
		mOwners = new Entity[capacity];
		mArrayFields = Array.FindAll(GetType().GetFields(BindingFlags.Instance | BindingFlags.Public), field => field.FieldType.IsArray);
	}

	/// <summary>
	/// Takes the next free slot. An entity that already has the component gets its slot back; an
	/// invalid entity or a full manager gets an invalid index. A reused slot keeps its old data
	/// unless OnComponentCreated resets it.
	/// </summary>
	public virtual Index CreateComponent(Entity entity)
	{
		int slot;
		if (mSlots.TryGetValue(entity, out slot))
		{
			return new Index(slot);
		}
		if (!entity.IsValid() || (mCount == mOwners.Length && !mIsGrowable))
		{
			return INVALID_INDEX;
		}
		if (mCount == mOwners.Length)
		{
			Grow();
		}
		Index index = new Index(mCount++);
		mOwners[index.Id] = entity;
		mSlots[entity] = index.Id;
		OnComponentCreated(index);
		return index;
	}

	/// <summary>
	/// OnComponentDestroyed runs first, while GetOwner still answers for the slot; then the last
	/// component moves into the freed slot. Does nothing when the entity has no such component.
	/// </summary>
	public virtual void DestroyComponent(Entity entity)
	{
		int slot;
		if (!mSlots.TryGetValue(entity, out slot))
		{
			return;
		}
		OnComponentDestroyed(new Index(slot));
		int lastSlot = mCount - 1;
		if (slot != lastSlot)
		{
			MoveComponent(new Index(lastSlot), new Index(slot));
			mOwners[slot] = mOwners[lastSlot];
			mSlots[mOwners[slot]] = slot;
		}
		mSlots.Remove(entity);
		mOwners[lastSlot] = Entity.Invalid();
		mCount = lastSlot;
	}

	/// <summary>
	/// For a component the entity must have. The lookup is the same as the optional one.
	/// </summary>
	public Index GetComponentIndex(Entity entity)
	{
		return GetComponentIndexOptional(entity);
	}

	/// <summary>
	/// Gives an invalid index when the entity, or a stale handle, has no such component.
	/// </summary>
	public Index GetComponentIndexOptional(Entity entity)
	{
		int slot;
		return mSlots.TryGetValue(entity, out slot) ? new Index(slot) : INVALID_INDEX;
	}

	public Index GetComponentCount()
	{
		return new Index(mCount);
	}

	public Entity GetOwner(Index index)
	{
		return mOwners[index.Id];
	}

	protected virtual void OnComponentCreated(Index index)
	{
	}

	protected virtual void OnComponentDestroyed(Index index)
	{
	}

	/// <summary>
	/// Copies the source slot to the target slot in every public array of the manager.
	/// </summary>
	protected virtual void MoveComponent(Index source, Index target)
	{
		foreach (FieldInfo field in mArrayFields)
		{
			Array array = (Array)field.GetValue(this);
			Array.Copy(array, source.Id, array, target.Id, 1);
		}
	}

	/// <summary>
	/// Doubles the capacity of the owner array and of every public array of the manager.
	/// </summary>
	private void Grow()
	{
		int capacity = mOwners.Length * 2;
		Array.Resize(ref mOwners, capacity);
		foreach (FieldInfo field in mArrayFields)
		{
			Array array = (Array)field.GetValue(this);
			Array grown = Array.CreateInstance(field.FieldType.GetElementType(), capacity);
			Array.Copy(array, grown, array.Length);
			field.SetValue(this, grown);
		}
	}
}
