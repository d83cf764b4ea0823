// Stand-in for the Unity engine: Object (names, identity, destroyed-is-null, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int smNextId;
		[NonSerialized] private int mId = ++smNextId;
		[NonSerialized] internal bool mDestroyed;
		private string mName = "";

		/// <summary>A component's name is its GameObject's.</summary>
		public string name
		{
			get { Object holder = (this as Component)?.mGameObject ?? this; return holder.mName; }
			set { Object holder = (this as Component)?.mGameObject ?? this; holder.mName = value; }
		}

		public int GetInstanceID() { return mId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return mId; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { EngineLoop.DeferDestroy(obj); }

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Clone(original, parent, worldPositionStays, null);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so a GameObject or ScriptableObject type finds nothing
			// here, while Unity's search also returns loaded objects of those types.
			return EngineLoop.ActiveComponents<Component>().FindAll(type.IsInstanceOfType).ToArray();
		}

		// ----- cloning -----

		/// <summary>Clones a GameObject hierarchy (or the hierarchy of a component's GameObject) as Unity does.</summary>
		private static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
		{
			// A null original ends in a NullReferenceException here, from original.GetType();
			// Unity throws an ArgumentException for a null original.
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = original is GameObject go ? go : ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject rootClone = CreateShells(root, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			rootClone.name = root.name + "(Clone)";
			if (parent != null)
			{
				rootClone.transform.SetParent(parent, worldPositionStays);
			}
			if (place != null)
			{
				place(rootClone.transform);
			}
			if (rootClone.activeInHierarchy)
			{
				rootClone.ActivateTree();
			}
			return (Object)map[original];
		}

		private static GameObject CreateShells(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name, source.mComponents, map);
			clone.mActiveSelf = source.mActiveSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			map[source] = clone;
			foreach (Transform child in source.transform.mChildren)
			{
				GameObject childClone = CreateShells(child.gameObject, map);
				childClone.transform.mParent = clone.transform;
				clone.transform.mChildren.Add(childClone.transform);
			}
			return clone;
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				// Every instance field, private ones included, is copied unless it is
				// [NonSerialized] or a delegate; Unity's Instantiate copies only serialized
				// fields, so there private fields without [SerializeField] keep the clone's
				// initial values.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					object value = CopyValue(f.GetValue(source), map);
					if (value != smKeep)
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static readonly object smKeep = new object();

		/// <summary>References into the cloned hierarchy are remapped, other engine objects stay shared,
		/// arrays, lists and the game's [Serializable] classes are copied; other objects, which Unity does not
		/// serialize, keep the clone's own initial value.</summary>
		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			Type type = value.GetType();
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyElement(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyElement(item, map));
				}
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System.")
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return smKeep;
		}

		private static object CopyElement(object value, Dictionary<object, object> map)
		{
			object copy = CopyValue(value, map);
			return copy == smKeep ? value : copy;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// Only the constructor runs here; Unity's CreateInstance also calls the new object's Awake
		/// and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}
}
