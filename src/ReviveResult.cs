public enum ReviveResult
{
	Stop,
	/// <summary>
	/// A revive paid with a watched rewarded video.
	/// </summary>
	Revive,
	CoinsRevive
}
