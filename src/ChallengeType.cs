public enum ChallengeType
{
	Regular,
	Mission,
	/// <summary>
	/// Names under which the level badge (None), mission unlocking (Normal) and the levels
	/// passed today (Progression) test for a regular level.
	/// </summary>
	None = Regular,
	Normal = Regular,
	Progression = Regular
}
