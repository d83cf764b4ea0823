/// <summary>
/// Level music; the value indexes AudioClips.Music.
/// </summary>
public enum Music
{
	Standard,
	Slow,
	Fast
}
