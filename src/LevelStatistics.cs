using System;

/// <summary>
/// The "statistics" file: per-level figures of all players.
/// </summary>
[Serializable]
public class LevelStatistics
{
	public LevelStatisticsEntry[] levels;
}
