/// <summary>
/// Popups that PopupManager opens; its popup array is indexed by these values.
/// </summary>
public enum Popup
{
	Menu,
	Tutorial,
	Credits,
	ExitConfirmation,
	NoInternet,
	RestoreSuccessful,
	RateUs,
	Revive,
	MissionRevive,
	Store,
	StarterPack,
	SkipLevel,
	SkinUnlocked,
	LockedSkinInfo,
	MissionAnnouncement,
	MissionProgress,
	Statistics,
	/// <summary>
	/// The menu popup, under the name DebugLevelSelector watches for.
	/// </summary>
	AppMenu = Menu
}
