// Stand-in for the Unity engine: GameObject (components, activation with Awake/OnEnable/OnDisable, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> mComponents = new List<Component>();
		[NonSerialized] internal bool mActiveSelf = true;

		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here, while Unity throws when the assigned tag is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			EngineLoop.Register(this);
			foreach (Type type in components)
			{
				if (!typeof(Transform).IsAssignableFrom(type))
				{
					AddComponent(type);
				}
			}
		}

		/// <summary>Clone shell: same component types, not yet filled, woken or parented.</summary>
		internal GameObject(string name, List<Component> sources, Dictionary<object, object> map)
		{
			this.name = name;
			foreach (Component source in sources)
			{
				Component copy = (Component)Activator.CreateInstance(source.GetType(), true);
				Attach(copy);
				map[source] = copy;
			}
			EngineLoop.Register(this);
		}

		private void Attach(Component component)
		{
			component.mGameObject = this;
			mComponents.Add(component);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mComponents.Count > 0 ? mComponents[0] as Transform : null; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform == null ? null : transform.mParent;
				return mActiveSelf && !mDestroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			mActiveSelf = value;
			if (!wasActive && activeInHierarchy)
			{
				ActivateTree();
			}
			else if (wasActive && !activeInHierarchy)
			{
				DeactivateTree();
			}
		}

		/// <summary>Awake (first time) then OnEnable for every component of the newly active subtree.</summary>
		internal void ActivateTree()
		{
			foreach (Component c in mComponents.ToArray())
			{
				if (c is MonoBehaviour mb && activeInHierarchy)
				{
					mb.Activate();
				}
			}
			foreach (Transform child in transform.mChildren.ToArray())
			{
				if (child.gameObject.activeInHierarchy)
				{
					child.gameObject.ActivateTree();
				}
			}
		}

		/// <summary>OnDisable and coroutine stop for every component of the subtree that goes inactive.</summary>
		internal void DeactivateTree()
		{
			foreach (Component c in mComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.Deactivate();
				}
			}
			foreach (Transform child in transform.mChildren.ToArray())
			{
				if (child.gameObject.mActiveSelf)
				{
					child.gameObject.DeactivateTree();
				}
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				transform.ReplaceWith(new RectTransform());
				return transform;
			}
			var component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (component is MonoBehaviour mb && activeInHierarchy)
			{
				mb.Activate();
			}
			return component;
		}

		internal void ReplaceTransform(Transform t)
		{
			t.mGameObject = this;
			mComponents[0] = t;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(false, false).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> all = Collect<T>(true, includeInactive);
			return all.Count > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive).ToArray(); }

		private List<T> Collect<T>(bool children, bool includeInactive)
		{
			var found = new List<T>();
			Collect(found, children, includeInactive);
			return found;
		}

		private void Collect<T>(List<T> found, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in mComponents)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			if (children)
			{
				foreach (Transform child in transform.mChildren)
				{
					child.gameObject.Collect(found, true, includeInactive);
				}
			}
		}

		/// <summary>Calls the named method (any access, no arguments) on every behaviour of this active object that has it.</summary>
		public void SendMessage(string methodName)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			// When no behaviour has the method, nothing happens here; Unity's default SendMessage
			// logs an error that the message has no receiver.
			foreach (Component c in mComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.Send(methodName);
				}
			}
		}

		internal void SendMessage(string methodName, object argument)
		{
			foreach (Component c in mComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.Send(methodName, argument);
				}
			}
		}
	}
}
