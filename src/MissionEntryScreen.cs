/// <summary>
/// Order follows AnalyticsController.MISSION_ENTRY_SCREEN.
/// </summary>
public enum MissionEntryScreen
{
	Gameplay,
	LevelSelection
}
