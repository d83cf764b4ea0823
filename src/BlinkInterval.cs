/// <summary>
/// Seconds shown and seconds hidden in one blink cycle.
/// </summary>
public struct BlinkInterval
{
	public float on;
	public float off;
}
