/// <summary>
/// Shows mission progress once or unconditionally; the default is ShowProgressOnce.
/// </summary>
public enum ShowMissionPopupMode
{
	ShowProgressOnce,
	ShowProgressUnconditionally
}
