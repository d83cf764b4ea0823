/*
 * Serializable data classes describing a level: its shape's colors and radius, player, game
 * elements, music choice and narrative text.
 */
using System;
using UnityEngine;

namespace Normerix
{
	[Serializable]
	public class GameElements
	{
		public GameElement[] elements;
	}

	[Serializable]
	public class Shape
	{
		public string[] shapeColor;
		public string shapeShadowColor;
		public string lineColor;

		public float radius;

		// Fallback Constructor
		public Shape()
		{

		}

		public Color GetShapeColor(int index)
		{
			return ColorFromString(shapeColor[index]);
		}

		public Color GetShadowColor()
		{
			return ColorFromString(shapeShadowColor);
		}

		public Color GetLineColor()
		{
			return ColorFromString(lineColor);
		}

		/// <summary>
		/// The parse result is ignored, so an unparsable string returns whatever TryParseHtmlString
		/// leaves in its out argument.
		/// </summary>
		private Color ColorFromString(string colorString)
		{
			var color = new Color();
			ColorUtility.TryParseHtmlString(colorString, out color);
			return color;
		}
	}

	[Serializable]
	public class Level
	{
		public string music = "standard";
		public string narrative = string.Empty;

		public Shape shape;
		public Player player;
		public GameElement[] gameElements;

		// Fallback constructor
		public Level()
		{

		}

		/// <summary>
		/// Only the exact strings "slow" and "fast" pick another tempo; any other value, including
		/// null, falls back to Standard.
		/// </summary>
		public Music GetMusic()
		{
			if (music == "slow")
			{
				return Music.Slow;
			}
			else if (music == "fast")
			{
				return Music.Fast;
			}
			else
			{
				return Music.Standard;
			}
		}
	}
}
