/// <summary>
/// A tutorial step reached, reported to analytics; score is the filled percentage of the circle.
/// </summary>
public struct TutorialStepInfo
{
	public int stepId;
	public string stepName;
	public int score;
}
