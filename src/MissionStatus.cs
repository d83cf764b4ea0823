/// <summary>
/// Lifecycle of a mission, in order: MissionState compares statuses and stores them as numbers.
/// </summary>
public enum MissionStatus
{
	Unannounced,
	ReadyToAnnounce,
	Announced,
	ReadyToUnlock,
	Unlocked,
	ReadyToAwardPrice,
	PriceAwarded
}
