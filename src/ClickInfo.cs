/// <summary>
/// A button click reported to analytics; the mission fields are null outside missions.
/// </summary>
public struct ClickInfo
{
	public string location;
	public string buttonName;
	public string missionType;
	public string missionId;
}
