// Stand-in for the Unity engine: Animator (keeps parameters; a small animation-event table replaces the missing clips).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private struct AnimationEvent
		{
			public string parameter;
			public float delay;
			public string method;
		}

		private static readonly List<(Animator animator, float time, string method)> smPending = new List<(Animator, float, string)>();

		private List<AnimationEvent> mEvents = new List<AnimationEvent>();
		private Dictionary<string, object> mParameters = new Dictionary<string, object>();
		private string mState;

		/// <summary>Host: when `parameter` is set, call `methodName` on this GameObject's behaviours `delaySeconds` later.</summary>
		public void AddEvent(string parameter, float delaySeconds, string methodName)
		{
			mEvents.Add(new AnimationEvent { parameter = parameter, delay = delaySeconds, method = methodName });
		}

		public void SetTrigger(string name) { Set(name, true); }
		public void ResetTrigger(string name) { mParameters[name] = false; }
		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public bool GetBool(string name) { return Get(name, false); }
		public int GetInteger(string name) { return Get(name, 0); }
		public void Play(string stateName) { mState = stateName; }

		/// <summary>
		/// Any name is accepted, and a name that was never set or holds another type gives the
		/// default here, unlike Unity, where parameters come from the controller and an unknown one
		/// logs a warning.
		/// </summary>
		private T Get<T>(string name, T defaultValue)
		{
			object value;
			return mParameters.TryGetValue(name, out value) && value is T t ? t : defaultValue;
		}

		private void Set(string name, object value)
		{
			mParameters[name] = value;
			if (!isActiveAndEnabled)
			{
				return;
			}
			foreach (AnimationEvent e in mEvents)
			{
				if (e.parameter == name)
				{
					smPending.Add((this, Time.time + e.delay, e.method));
				}
			}
		}

		internal static void RunDueEvents()
		{
			Predicate<(Animator animator, float time, string method)> due = p => Time.time + 1e-4f >= p.time;
			var fired = smPending.FindAll(due);
			smPending.RemoveAll(due);
			foreach (var pending in fired)
			{
				if (pending.animator != null && pending.animator.isActiveAndEnabled)
				{
					pending.animator.gameObject.SendMessage(pending.method);
				}
			}
		}

		internal static void ResetEvents() { smPending.Clear(); }
	}
}
