/// <summary>
/// Tells a regular challenge from a mission; default(ChallengeType) is Regular, value 0.
/// </summary>
public enum ChallengeType
{
	Regular,
	Mission
}
