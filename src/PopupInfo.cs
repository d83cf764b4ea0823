/// <summary>
/// A popup opening reported to analytics; missionType is null outside missions.
/// </summary>
public struct PopupInfo
{
	public string location;
	public PopupOpenMode openMode;
	public string missionType;
}
