public enum PlayerRunDirection
{
	Default,
	Clockwise,
	CounterClockwise,
	/// <summary>
	/// The names LevelBuilder tests: forward is a positive velocity, like clockwise.
	/// </summary>
	Forward = Clockwise,
	Backward = CounterClockwise
}
