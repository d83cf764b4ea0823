// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (messages found by name, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject == null ? null : mGameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		private bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled != value)
				{
					mEnabled = value;
					if (this is MonoBehaviour mb)
					{
						mb.EnabledChanged();
					}
				}
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		private static readonly Dictionary<(Type, string), MethodInfo> smMessages = new Dictionary<(Type, string), MethodInfo>();

		[NonSerialized] internal bool mAwoken;
		[NonSerialized] internal bool mEnableSent;
		[NonSerialized] internal bool mStarted;
		[NonSerialized] internal List<Coroutine> mCoroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			mCoroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in mCoroutines.ToArray())
			{
				if (c.Runs(routine))
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in mCoroutines.ToArray())
			{
				c.Stop();
			}
		}

		/// <summary>The object became active in the hierarchy (or the component was added to an active one).</summary>
		internal void Activate()
		{
			if (!mAwoken)
			{
				mAwoken = true;
				Send("Awake");
			}
			if (enabled && !mEnableSent && gameObject.activeInHierarchy && !mDestroyed)
			{
				mEnableSent = true;
				Send("OnEnable");
			}
		}

		internal void Deactivate()
		{
			if (mEnableSent)
			{
				mEnableSent = false;
				Send("OnDisable");
			}
			StopAllCoroutines();
		}

		internal void EnabledChanged()
		{
			if (!mAwoken || !gameObject.activeInHierarchy)
			{
				return;
			}
			if (enabled && !mEnableSent)
			{
				mEnableSent = true;
				Send("OnEnable");
			}
			else if (!enabled && mEnableSent)
			{
				mEnableSent = false;
				Send("OnDisable");
			}
		}

		/// <summary>Calls a message method by name (any access, declared here or on a base class), logging what it throws.</summary>
		internal bool Send(string message, params object[] args)
		{
			MethodInfo method = FindMessage(GetType(), message, args.Length);
			if (method == null)
			{
				return false;
			}
			try
			{
				// The return value is dropped, so a message method returning IEnumerator, such as
				// IEnumerator Start, never runs its body here; Unity starts such a Start as a
				// coroutine.
				method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		private static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			MethodInfo found;
			if (smMessages.TryGetValue((type, message + argCount), out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == message && m.GetParameters().Length == argCount && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
			}
			smMessages[(type, message + argCount)] = found;
			return found;
		}
	}
}
