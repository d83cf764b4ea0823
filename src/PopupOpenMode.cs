/// <summary>
/// The open mode PopupInfo reports to analytics: automatic or by click.
/// </summary>
public enum PopupOpenMode
{
	Auto,
	Click
}
