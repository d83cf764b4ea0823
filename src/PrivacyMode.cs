/// <summary>
/// Which privacy buttons the menu popup shows.
/// </summary>
public enum PrivacyMode
{
	PrivacyPolicy,
	PrivacySettings,
	/// <summary>
	/// The names AppInit passes to MenuPopup.SetPrivacyMode.
	/// </summary>
	MenuPopupPrivacyPolicyButton = PrivacyPolicy,
	MenuPopupPrivacySettingsButton = PrivacySettings
}
