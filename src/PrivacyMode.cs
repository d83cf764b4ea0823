/// <summary>
/// Which privacy buttons the menu popup shows.
/// </summary>
public enum PrivacyMode
{
	PrivacyPolicy,
	PrivacySettings
}
