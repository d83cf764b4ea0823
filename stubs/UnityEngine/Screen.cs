// Stand-in for the Unity engine: Screen (a portrait phone).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 400f; } }
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
	}
}
