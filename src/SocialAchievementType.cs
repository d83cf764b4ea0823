/// <summary>
/// SocialAchievementsController expects the first value to be 1.
/// </summary>
public enum SocialAchievementType
{
	BASE_RUN = 1,
	KEEP_RUNNING,
	RUN_WILD,
	RUNNER_UP,
	RUN_FOR_YOUR_LIFE
}
