using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene, runs one frame, then reads one command a line from standard input
/// (see Commands) until quit, the end of input, or Application.Quit.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.FilePath = args.Length > 0 ? args[0] : "playerprefs.prefs";
		if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1")
		{
			Application.internetReachability = NetworkReachability.NotReachable;
		}

		SceneBuilder.Build();
		EngineLoop.RunFrame();

		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null && Commands.Run(line))
		{
		}
	}
}
