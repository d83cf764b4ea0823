public enum ReviveResult
{
	Stop,
	Revive,
	CoinsRevive,
	/// <summary>
	/// A revive paid with a watched rewarded video.
	/// </summary>
	RvRevive = Revive
}
