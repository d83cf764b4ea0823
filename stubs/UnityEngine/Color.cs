// Stand-in for the Unity engine: Color and ColorUtility.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class ColorUtility
	{
		/// <summary>Parses "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA"; on failure color is (0,0,0,0).</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color();
			// Only '#' hex strings parse in this stub; Unity also accepts colour names such as
			// "red" without '#', which here give false and (0,0,0,0).
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
			{
				return false;
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char c in hex)
				{
					wide += new string(c, 2);
				}
				hex = wide;
			}
			uint value;
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			{
				return false;
			}
			if (hex.Length == 6)
			{
				value = (value << 8) | 0xFF;
			}
			color = new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
			return true;
		}
	}
}
