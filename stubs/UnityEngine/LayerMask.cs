// Stand-in for the Unity engine: LayerMask (the project's layer names).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] smLayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "TutorialElements" };

		/// <summary>Layer index of a named layer, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName) { return System.Array.IndexOf(smLayerNames, layerName); }
	}
}
