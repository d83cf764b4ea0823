/// <summary>
/// Order follows AnalyticsController.REVIVE_STATES.
/// </summary>
public enum ReviveStatus
{
	NotOffered,
	NoRevivesLeft,
	RvNotAvailable,
	Offered
}
