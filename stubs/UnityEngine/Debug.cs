// Stand-in for the Unity engine: Debug (one line each on standard output).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		private static void Write(string prefix, object message)
		{
			string text = prefix + (message == null ? "Null" : message.ToString());
			// Unlike Unity's console, line breaks become " | " and no stack trace is kept.
			Console.WriteLine(text.Replace("\r", "").Replace("\n", " | "));
		}
	}
}
