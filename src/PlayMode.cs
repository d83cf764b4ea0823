/// <summary>
/// Whether playback loops or runs once; default(PlayMode) is Looped, value 0.
/// </summary>
public enum PlayMode
{
	Looped,
	Once
}
