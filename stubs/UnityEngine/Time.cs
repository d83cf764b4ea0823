// Stand-in for the Unity engine: Time (fixed 1/60 s frames, advanced by EngineLoop).
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 1f / 60f;

		public static int frameCount { get; private set; }
		public static float deltaTime { get { return FrameSeconds; } }
		public static float time { get { return (float)(frameCount / 60.0); } }
		public static float realtimeSinceStartup { get { return time; } }

		internal static void NextFrame() { frameCount++; }
		internal static void Reset() { frameCount = 0; }
	}
}
