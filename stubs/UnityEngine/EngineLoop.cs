// Stand-in for the Unity engine: the player loop the host drives (frames, Start/Update/LateUpdate, coroutines, triggers, destroys).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<GameObject> smObjects = new List<GameObject>();
		private static readonly List<Object> smDestroyQueue = new List<Object>();
		internal static readonly List<Coroutine> smCoroutines = new List<Coroutine>();

		internal static void Register(GameObject go) { smObjects.Add(go); }

		/// <summary>The components of type T on objects active in the hierarchy, in creation order.</summary>
		internal static List<T> ActiveComponents<T>()
		{
			var found = new List<T>();
			foreach (GameObject go in smObjects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.mComponents)
					{
						if (c is T t)
						{
							found.Add(t);
						}
					}
				}
			}
			return found;
		}

		internal static void DeferDestroy(Object obj)
		{
			if (obj != null && !smDestroyQueue.Contains(obj))
			{
				smDestroyQueue.Add(obj);
			}
		}

		/// <summary>One frame of 1/60 s, in Unity's order.</summary>
		public static void RunFrame()
		{
			Time.NextFrame();
			List<MonoBehaviour> behaviours = ActiveComponents<MonoBehaviour>();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.mStarted && mb.mAwoken && mb.isActiveAndEnabled && !mb.mDestroyed)
				{
					mb.mStarted = true;
					// Unity sends OnApplicationPause(false) to each behaviour as it starts, after Awake.
					mb.Send("OnApplicationPause", false);
					mb.Send("Start");
				}
			}
			Call(behaviours, "Update");
			ResumeCoroutines(false);
			Call(behaviours, "LateUpdate");
			ResumeCoroutines(true);
			Animator.RunDueEvents();
			while (smDestroyQueue.Count > 0)
			{
				Object[] batch = smDestroyQueue.ToArray();
				smDestroyQueue.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
			// After the destroys, so contacts with destroyed colliders end in the frame they go, as in Unity.
			Collider2D.RunTriggerPass();
			smObjects.RemoveAll(go => go.mDestroyed);
			smCoroutines.RemoveAll(c => c.mDone);
			Input.EndFrame();
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)System.Math.Round(seconds * 60);
			if (seconds > 0 && frames < 1)
			{
				frames = 1;
			}
			for (int i = 0; i < frames; i++)
			{
				RunFrame();
			}
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to the started behaviours.</summary>
		public static void ApplicationPause(bool paused)
		{
			Call(ActiveComponents<MonoBehaviour>(), "OnApplicationPause", paused);
		}

		/// <summary>Forgets the whole scene without callbacks, and resets time, input and PlayerPrefs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in smObjects)
			{
				go.mDestroyed = true;
				foreach (Component c in go.mComponents)
				{
					c.mDestroyed = true;
				}
			}
			foreach (Coroutine c in smCoroutines)
			{
				c.mDone = true;
			}
			smObjects.Clear();
			smDestroyQueue.Clear();
			smCoroutines.Clear();
			Collider2D.ResetContacts();
			Animator.ResetEvents();
			EventSystem.current = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.QuitRequested = false;
		}

		private static void Call(List<MonoBehaviour> behaviours, string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.mStarted && !mb.mDestroyed && mb.isActiveAndEnabled)
				{
					mb.Send(message, args);
				}
			}
		}

		private static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in smCoroutines.ToArray())
			{
				if (c.IsDue(endOfFrame))
				{
					c.Step();
				}
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					go.DeactivateTree();
				}
				DestroyTree(go);
				Transform parent = go.transform.mParent;
				if (parent != null)
				{
					parent.mChildren.Remove(go.transform);
				}
			}
			else if (obj is Component c && !(obj is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					mb.Deactivate();
					if (mb.mAwoken)
					{
						mb.Send("OnDestroy");
					}
				}
				c.gameObject.mComponents.Remove(c);
				c.mDestroyed = true;
			}
			else if (!(obj is Component))
			{
				obj.mDestroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.mAwoken)
					{
						mb.Send("OnDestroy");
					}
				}
				c.mDestroyed = true;
			}
			go.mDestroyed = true;
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				DestroyTree(child.gameObject);
			}
		}
	}
}
