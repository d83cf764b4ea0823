/// <summary>
/// Two difficulty levels, Normal and Difficult; default(Difficulty) is Normal, value 0.
/// </summary>
public enum Difficulty
{
	Normal,
	Difficult
}
