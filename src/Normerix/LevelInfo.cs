/*
 * Serializable entries of the level summary file. Each holds a narrative, the shape radius,
 * colours written as HTML colour strings, and a difficulty name, with helpers that turn those
 * strings into typed values.
 */
using System;
using UnityEngine;

namespace Normerix
{
  [Serializable]
  public class LevelInfo
  {
    public String narrative;
    public Single radius;
    public String[] shapeColor;
    public String shapeShadowColor;
    public String difficulty = string.Empty;
    
    
    public Difficulty GetDifficulty()
    {
      // Only the exact string "difficult" gives Difficult; the empty default and every other value
      // give Normal.
      if (difficulty == "difficult") {
        return Difficulty.Difficult;
      }

      return Difficulty.Normal;
    }


    public Color GetShapeColor(Int32 index)
    {
      // The index must lie within shapeColor; level setup reads entries 0 and 1.
      return ColorFromString(shapeColor[index]);
    }


    public Color GetShadowColor()
    {
      return ColorFromString(shapeShadowColor);
    }


    private Color ColorFromString(String colorString)
    {
      Color color = new Color();
      // The parse result is ignored, and the method returns whatever colour the parse leaves in
      // the out value.
      ColorUtility.TryParseHtmlString(colorString, out color);
      return color;
    }
  }

  [Serializable]
  public class LevelsInfo
  {
    public LevelInfo[] levels;
  }
}
