// Stand-in for the Unity engine: Resources.Load of text assets from Resources/ beside the running assembly.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public static class Resources
	{
		/// <summary>The TextAsset for Resources/&lt;path&gt;.json (or .txt), null when there is none.</summary>
		public static Object Load(string path)
		{
			foreach (string extension in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (File.Exists(file))
				{
					return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
			}
			return null;
		}
	}
}
