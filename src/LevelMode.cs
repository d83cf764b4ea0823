/// <summary>
/// How a run was started. AnalyticsController names the values by index ("new", "revive",
/// "retry", "iapCoinsRevive", "mission"), so the order is fixed.
/// </summary>
public enum LevelMode
{
	/// <summary>
	/// A fresh start, not a revive or a retry (also the next level after a successful run): the
	/// only start that shows the pre-level ad.
	/// </summary>
	New,
	Revive,
	/// <summary>
	/// A retry after a failed run.
	/// </summary>
	Practice,
	CoinsRevive
}
