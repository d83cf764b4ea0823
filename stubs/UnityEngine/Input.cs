// Stand-in for the Unity engine: Input (one touch and key presses fed by the host, one frame at a time).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static bool smHasTouch;
		private static Touch smTouch;
		private static readonly HashSet<KeyCode> smKeysDown = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return smHasTouch ? 1 : 0; } }

		public static Touch GetTouch(int index) { return smTouch; }
		public static bool GetKeyDown(KeyCode key) { return smKeysDown.Contains(key); }

		/// <summary>Host: during the next frame there is one touch with this phase and position.</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			smHasTouch = true;
			smTouch = new Touch { fingerId = 0, phase = phase, position = position };
			mousePosition = position;
		}

		/// <summary>Host: GetKeyDown(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { smKeysDown.Add(key); }

		internal static void EndFrame()
		{
			smHasTouch = false;
			smKeysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}
}
