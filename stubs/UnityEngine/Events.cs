// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		/// <summary>Listeners added at run time; like Unity, Instantiate does not copy them.</summary>
		[NonSerialized] private readonly List<UnityAction> mListeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { mListeners.Add(call); }
		public void RemoveListener(UnityAction call) { mListeners.Remove(call); }
		public void RemoveAllListeners() { mListeners.Clear(); }

		/// <summary>
		/// Only run-time listeners are called here; Unity's UnityEvent also calls the persistent
		/// listeners set in the Inspector.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction listener in mListeners.ToArray())
			{
				listener();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] private readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { mListeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { mListeners.Remove(call); }
		public void RemoveAllListeners() { mListeners.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in mListeners.ToArray())
			{
				listener(arg0);
			}
		}
	}
}
