// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in a file (loaded lazily, written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		private static string smFilePath = "playerprefs.prefs";
		private static Store smStore;

		public static string FilePath
		{
			get { return smFilePath; }
			set { smFilePath = value; smStore = null; }
		}

		private static Store Data
		{
			get
			{
				if (smStore == null)
				{
					smStore = File.Exists(smFilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(smFilePath)) : new Store();
				}
				return smStore;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Data.Ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return Data.Floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Data.Strings.TryGetValue(key, out v) ? v : defaultValue; }

		/// <summary>
		/// Each set, and likewise DeleteKey and DeleteAll, writes the whole file at once, where
		/// Unity keeps changes in memory and writes them to disk only on Save or when the
		/// application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Save(); }

		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { smStore = new Store(); Save(); }

		public static void Save()
		{
			File.WriteAllText(smFilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
		}

		private static void Remove(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		internal static void Reset() { smStore = null; }
	}
}
