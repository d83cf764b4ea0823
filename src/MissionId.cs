/// <summary>
/// Values index MissionHolder's missions and MissionState counts the names, so no aliases.
/// </summary>
public enum MissionId
{
	HarmlessSpree
}
