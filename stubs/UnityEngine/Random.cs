// Stand-in for the Unity engine: Random (seeded, so runs repeat).
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random smRandom = new System.Random(0);

		/// <summary>Integer in [min, max): max is exclusive; returns min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max > min ? smRandom.Next(min, max) : min; }

		/// <summary>Float in [min, max], both ends inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)smRandom.NextDouble() * (max - min); }
	}
}
