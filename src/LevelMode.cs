/// <summary>
/// How a run was started. AnalyticsController names the values by index ("new", "revive",
/// "retry", "iapCoinsRevive", "mission"), so the order is fixed.
/// </summary>
public enum LevelMode
{
	New,
	Revive,
	/// <summary>
	/// A retry after a failed run.
	/// </summary>
	Practice,
	CoinsRevive,
	/// <summary>
	/// A fresh start, not a revive or a retry: the only start that shows the pre-level ad.
	/// </summary>
	Normal = New,
	/// <summary>
	/// The next level, started from the screen after a successful run.
	/// </summary>
	Play = New
}
