using System;

/// <summary>
/// Handle to an entity: an id, where 0 is invalid so that default(Entity) equals Invalid(), and the
/// generation of that id, so a handle kept after its entity was destroyed never matches the entity
/// that later reuses the id.
/// </summary>
public struct Entity : IEquatable<Entity>
{
	private int mId;
	private int mGeneration;

	public Entity(int id, int generation)
	{
		mId = id;
		mGeneration = generation;
	}

	public int Id
	{
		get { return mId; }
	}

	public static Entity Invalid()
	{
		return new Entity();
	}

	/// <summary>
	/// Only tells an invalid handle from a real one; whether the entity still lives is up to the
	/// entity manager.
	/// </summary>
	public bool IsValid()
	{
		return mId != 0;
	}

	public bool Equals(Entity other)
	{
		return mId == other.mId && mGeneration == other.mGeneration;
	}

	public override bool Equals(object obj)
	{
		return obj is Entity other && Equals(other);
	}

	public override int GetHashCode()
	{
		return mId * 397 ^ mGeneration;
	}

	public static bool operator ==(Entity left, Entity right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Entity left, Entity right)
	{
		return !left.Equals(right);
	}
}
