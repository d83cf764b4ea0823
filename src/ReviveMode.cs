/// <summary>
/// Three kinds of revive; default(ReviveMode) is Regular, value 0.
/// </summary>
public enum ReviveMode
{
	Regular,
	MissionTimed,
	MissionUntimed
}
