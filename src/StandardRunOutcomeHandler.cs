/*
 * Handles the end of a level run and, for each outcome, shows pending notifications before
 * changing game state. On success a level transition plays first, then the current level advances,
 * the state becomes LevelSuccessful and the stored callback runs. On the last level a message
 * waits for a click instead. On failure a revive popup is offered when allowed; otherwise the
 * state becomes LevelFailed. Cancelling the game stops any running coroutine and the transition.
 */
using System;
using System.Collections;
using UnityEngine;

public class StandardRunOutcomeHandler : MonoBehaviour, RunOutcomeHandler
{
	[SerializeField] LevelTransition mLevelTransition;

	/// <summary>
	/// Callbacks from the latest OnRunSuccessful or OnRunFailed call; each is invoked at most once,
	/// then cleared.
	/// </summary>
	System.Action mSuccessfulRunCallback;
	Action<ReviveResult> mFailedRunCallback;

	Scene mScene;

	GameRunController mGameRunController;
	Narrative mNarrative;

	NotificationQueue mNotificationQueue = new NotificationQueue(
		new NotificationController[] { new SkinNotificationController() }
	);

	public void Init(Scene scene)
	{
		mScene = scene;

		mGameRunController = scene.GetObject<GameRunController>();
		mNarrative = scene.GetObject<Narrative>();

		mGameRunController.OnGameCancelled += OnGameCancelled;
	}

	public void OnRunSuccessful(int levelIndex, System.Action successfulRunCallback = null)
	{
		mSuccessfulRunCallback = successfulRunCallback;

		// The last index is LevelCount - 1: any earlier level transitions onward, and the last one
		// ends the game.
		if (ProfileState.CurrentLevel < LevelData.Instance.LevelCount - 1)
		{
			// Removing first keeps one subscription if a success arrives before the previous
			// transition completes.
			mLevelTransition.OnTransitionComplete -= OnLevelTransitionComplete;
			mLevelTransition.OnTransitionComplete += OnLevelTransitionComplete;

			mLevelTransition.RunTransition(mScene);
		}
		else //Game is Completed!
		{
			// The coroutine starts only after pending notifications finish, and StopAllCoroutines
			// in OnGameCancelled can end it.
			mNotificationQueue.ShowPendingNotifications(() => StartCoroutine(HandleGameCompleted()));
		}
	}

	public void OnRunCancelled(int levelIndex)
	{
	}

	public void OnRunFailed(int levelIndex, Action<ReviveResult> failedRunCallback = null)
	{
		mFailedRunCallback = failedRunCallback;
		var minReviveScore = ReviveConfig.GetMinimumReviveScoreForLevel(ProfileState.CurrentLevel);
		// Called before CanRevive, with the same minimum score.
		ReviveState.Instance.NotifyRevivePointReached(minReviveScore);

		if (ReviveState.Instance.CanRevive(minReviveScore))
		{
			RevivePopup.OnReviveResult -= OnReviveResult;
			RevivePopup.OnReviveResult += OnReviveResult;

			RevivePopup.Show(ReviveMode.Regular);
		}
		else
		{
			mNotificationQueue.ShowPendingNotifications(() =>
			{
				GameStateManager.SetState(GameState.LevelFailed);
				NotifyFailedRunCompletion(ReviveResult.Stop);
			});
		}
	}

	void OnGameCancelled()
	{
		StopAllCoroutines();

		mLevelTransition.StopTransition();
	}

	void OnLevelTransitionComplete()
	{
		mLevelTransition.OnTransitionComplete -= OnLevelTransitionComplete;

		mNotificationQueue.ShowPendingNotifications(() =>
		{
			// The modulo keeps the result within 0 to LevelCount - 1; with 100 levels, level 5
			// becomes 6.
			ProfileState.CurrentLevel = (ProfileState.CurrentLevel + 1) % LevelData.Instance.LevelCount;
			GameStateManager.SetState(GameState.LevelSuccessful);
			NotifySuccessfulRunCompletion();
		});
	}

	IEnumerator HandleGameCompleted()
	{
		mNarrative.SetContents(NarrativeIcon.None, "New Levels Coming Soon!", string.Empty);

		yield return StartCoroutine(WaitForUserInput());
		yield return new WaitForEndOfFrame();

		// Set one past the last index once every level is done.
		ProfileState.BestLevel = LevelData.Instance.LevelCount;
		GameStateManager.SetState(GameState.LevelSuccessful);

		NotifySuccessfulRunCompletion();
	}

	IEnumerator WaitForUserInput()
	{
		// Polls once per frame until a click is seen.
		while (!InputManager.Instance.IsClick())
		{
			yield return new WaitForEndOfFrame();
		}
	}

	void OnReviveResult(ReviveResult reviveResult)
	{
		RevivePopup.OnReviveResult -= OnReviveResult;

		// Only Stop ends the run with LevelFailed; other results go straight to the callback with
		// no state change.
		if (reviveResult == ReviveResult.Stop)
		{
			mNotificationQueue.ShowPendingNotifications(() =>
			{
				GameStateManager.SetState(GameState.LevelFailed);
				NotifyFailedRunCompletion(reviveResult);
			});
		}
		else
		{
			NotifyFailedRunCompletion(reviveResult);
		}
	}

	void NotifySuccessfulRunCompletion()
	{
		// set variable to null before calling the callback, or else the callback might be kept when it shouldn't!!!
		var successfulRunCallback = mSuccessfulRunCallback;
		mSuccessfulRunCallback = null;

		if (successfulRunCallback != null)
		{
			successfulRunCallback();
		}
	}

	void NotifyFailedRunCompletion(ReviveResult reviveResult)
	{
		// set variable to null before calling the callback, or else the callback might be kept when it shouldn't!!!
		var failedRunCallback = mFailedRunCallback;
		mFailedRunCallback = null;

		if (failedRunCallback != null)
		{
			failedRunCallback(reviveResult);
		}
	}
}
