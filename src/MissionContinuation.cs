/// <summary>
/// Order follows AnalyticsController.MISSION_CONTINUATION.
/// </summary>
public enum MissionContinuation
{
	None,
	AutoContinue
}
