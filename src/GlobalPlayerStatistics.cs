/*
 * Loads per-level play statistics once, from the file FileService reads under "statistics", when
 * the static class is first used. Callers pass zero-based level indexes while entries store
 * one-based level numbers, so index 0 matches level 1.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

[Serializable]
public struct LevelStatisticsEntry {
    public int level;
    public float avg_runs_per_user;
    public float users_percent_of_total;

    public float AverageAttempts {
        get { return avg_runs_per_user; }
    }

    public float PlayerPercentage {
        get { return users_percent_of_total; }
    }
}

public static class GlobalPlayerStatistics {

    private static LevelStatistics smStatistics;

    static GlobalPlayerStatistics() {
        smStatistics = JsonUtility.FromJson<LevelStatistics>(FileService.ReadFile("statistics"));
    }

    public static bool HasStatisticsForLevel(int levelIndex) {
        return GetEntryIndexForLevel(levelIndex) >= 0;
    }

    /// <summary>
    /// Check HasStatisticsForLevel first: with no matching entry the index is -1 and indexing the
    /// array throws.
    /// </summary>
    public static LevelStatisticsEntry GetStatisticsForLevel(int levelIndex) {
        int entryIndex = GetEntryIndexForLevel(levelIndex);

        return smStatistics.levels[entryIndex];
    }

    private static int GetEntryIndexForLevel(int levelIndex) {
        int levelNumber = levelIndex + 1;

        return Array.FindIndex(smStatistics.levels, item => item.level == levelNumber);
    }
}
