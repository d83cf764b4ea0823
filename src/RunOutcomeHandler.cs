using System;

/// <summary>
/// Decides what follows the end of a run: the standard flow, or a mission's own.
/// </summary>
public interface RunOutcomeHandler
{
	void OnRunSuccessful(int levelIndex, Action successfulRunCallback);

	void OnRunFailed(int levelIndex, Action<ReviveResult> failedRunCallback);

	void OnRunCancelled(int levelIndex);
}
