/// <summary>
/// Values index NarrativeIcons.Sprites.
/// </summary>
public enum NarrativeIcon
{
	None,
	Next
}
