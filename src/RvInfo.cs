/// <summary>
/// A rewarded video offer or view reported to analytics; missionType is null outside missions.
/// </summary>
public struct RvInfo
{
	public string location;
	public string origin;
	public string type;
	public string missionType;
	public int hardCurrencyCollected;
	public bool isRvAvailable;
}
