/*
 * Lazily created singleton over level data. First access reads the "level_info" file and parses it
 * as LevelsInfo. Per-level definitions come from files level_1, level_2 and so on, and only the
 * most recently requested one is cached. Indices past the last level are capped to it, so requests
 * beyond the end return the final level.
 */
using System;
using UnityEngine;
using Normerix;

public class LevelData
{
  private Normerix.LevelsInfo mLevels;
  private Normerix.LevelDefinition mCurrentLoadedLevel;
  /// <summary>
  /// Holds -1 until a definition has been loaded.
  /// </summary>
  private Int32 mCurrentLoadedLevelIndex = -1;

  private static LevelData smInstance;


  private LevelData(Normerix.LevelsInfo levelsInfo)
  {
    mLevels = levelsInfo;
  }


  public Int32 LevelCount
  {
    get { return mLevels.levels.Length; }
  }


  public Normerix.LevelInfo GetLevelInfo(Int32 levelIndex)
  {
    return mLevels.levels[ClampLevelIndex(levelIndex)];
  }


  public Normerix.Shape GetShapeForLevel(Int32 levelIndex)
  {
    Normerix.LevelInfo levelInfo = GetLevelInfo(levelIndex);
    return new Normerix.Shape { shapeColor = levelInfo.shapeColor, shapeShadowColor = levelInfo.shapeShadowColor, radius = levelInfo.radius };
  }


  public String GetNarrativeForLevelIndex(Int32 levelIndex)
  {
    return mLevels.levels[ClampLevelIndex(levelIndex)].narrative;
  }


  public Difficulty GetDifficultyForLevel(Int32 levelIndex)
  {
    return mLevels.levels[ClampLevelIndex(levelIndex)].GetDifficulty();
  }


  public Normerix.LevelDefinition GetLevelDefinition(Int32 levelIndex)
  {
    levelIndex = ClampLevelIndex(levelIndex);
    // This is a single-entry cache, so alternating between two indices re-reads and re-parses the
    // file on every call.
    if (mCurrentLoadedLevelIndex != levelIndex)
    {
      mCurrentLoadedLevel = LoadLevelDefinition(levelIndex);
      mCurrentLoadedLevelIndex = levelIndex;
    }

    return mCurrentLoadedLevel;
  }


  private Normerix.LevelDefinition LoadLevelDefinition(Int32 levelIndex)
  {
    // File names are one-based: index 0 reads "level_1".
    String content = FileService.ReadFile(String.Format("level_{0}", levelIndex + 1));
    return JsonUtility.FromJson<Normerix.LevelDefinition>(content);
  }


  public static LevelData Instance
  {
    get
    {
      if (smInstance == null)
      {
        smInstance = CreateInstance();
      }

      return smInstance;
    }
  }


  private Int32 ClampLevelIndex(Int32 levelIndex)
  {
    // Caps only the upper end. For example, with 12 levels, index 15 becomes 11.
    return Mathf.Min(levelIndex, LevelCount - 1);
  }


  private static LevelData CreateInstance()
  {
    String levelsFileContent = FileService.ReadFile("level_info");
    Normerix.LevelsInfo levelsInfo = JsonUtility.FromJson<Normerix.LevelsInfo>(levelsFileContent);

    return new LevelData(levelsInfo);
  }
}
