// Stand-in for the Unity engine: Application (reachability settable by the host, Quit recorded, URLs printed).
using System;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool QuitRequested { get; internal set; }

		public static void Quit() { QuitRequested = true; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}
}
