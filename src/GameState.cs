/// <summary>
/// Top-level screens. BackButtonHandler indexes its handlers by the values of the first six, so
/// their order is fixed.
/// </summary>
public enum GameState
{
	Title,
	InGame,
	LevelSuccessful,
	LevelFailed,
	LevelSelection,
	SkinSelection,
	/// <summary>
	/// A screen before a run, which the RV tooltip checks for; the game never enters it.
	/// </summary>
	PreGameRun
}
