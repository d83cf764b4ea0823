/*
 * Runs a mission of four fixed levels that must be cleared in a row, keeping the chosen level set
 * and the count of cleared levels in PlayerPrefs. OnMissionActivated moves to the next level set
 * and zeroes progress; Run starts the level for the current progress through GameRunController,
 * which reports back through the RunOutcomeHandler methods. A win counts the level and returns to
 * the title screen, flagging the prize after the fourth; a loss either offers a revive popup or
 * zeroes progress and returns to the title screen.
 */
using UnityEngine;
using System.Collections;
using System;

public class HarmlessSpreeMission : Mission, RunOutcomeHandler {

    public const string MISSION_DESCRIPTION_TEXT = "COMPLETE THE 4 GIVEN LEVELS IN A ROW WITHOUT LOSING TO UNLOCK THIS CHEST";
    public const string MISSION_SUCCESS_TEXT = "AMAZING!\nYOU'VE GOT SKILLS!";

    private const int LEVEL_COUNT_PER_MISSION = 4;
    /// <summary>
    /// Each row is one mission's set of four one-based level numbers, played left to right;
    /// GetCurrentLevelIndex subtracts one to get the level index.
    /// </summary>
    private readonly int[][] LEVEL_NUMBERS = new [] {
        new [] { 19, 29, 38, 48 },
        new [] { 6, 22, 31, 44 },
        new [] { 5, 56, 41, 71 },
        new [] { 9, 33, 25, 14 },
        new [] { 24, 11, 45, 52 },
        new [] { 80, 39, 55, 74 },
        new [] { 35, 4, 21, 17 },
        new [] { 47, 79, 100, 34 },
        new [] { 77, 16, 57, 97 },
        new [] { 101, 36, 53, 96 },
        new [] { 88, 68, 98, 108 },
        new [] { 90, 61, 42, 7 },
        new [] { 51, 112, 105, 40 },
        new [] { 67, 78, 54, 28 }
    };
    private int MISSION_COUNT
    {
        get { return LEVEL_NUMBERS.Length; }
    }

    private const string CURRENT_PROGRESS_KEY = "harmlessSpreeProgress";
    private const string CURRENT_MISSION_INDEX_KEY = "harmlessSpreeMissionIndex";

    private GameRunController mGameRunController;

    private Action<ReviveResult> mFailedRunCallback;

    public HarmlessSpreeMission()
    {
    }

    public override void Init(Scene scene)
    {
        mGameRunController = scene.GetObject<GameRunController>();
    }

    public override int GetCurrentProgress()
    {
        return CurrentProgress;
    }

    public int CurrentProgress
    {
        get { return PlayerPrefs.GetInt(CURRENT_PROGRESS_KEY, 0); }
        private set { PlayerPrefs.SetInt(CURRENT_PROGRESS_KEY, value); }
    }

    private int MissionIndex
    {
        get { return PlayerPrefs.GetInt(CURRENT_MISSION_INDEX_KEY, -1); }
        set { PlayerPrefs.SetInt(CURRENT_MISSION_INDEX_KEY, value); }
    }

    public override bool HasMoreMissions()
    {
        return true;
    }

    public override void Run()
    {
        mGameRunController.StartLevel(GetCurrentLevelIndex(), LevelMode.New, ChallengeType.Mission, this);
    }

    public override void OnMissionActivated()
    {
        // MissionIndex defaults to -1 when nothing is stored, so the first activation selects row
        // 0; with 14 rows, 13 wraps back to 0.
        MissionIndex = (MissionIndex + 1) % MISSION_COUNT;
        CurrentProgress = 0;
    }

    public void OnRunCancelled(int levelIndex)
    {
        ResetProgressAndEndRun();
    }

    public void OnRunSuccessful(int levelIndex, Action successfulRunCallback)
    {
        StartCoroutine(WaitAndHandleSuccessfulRun(successfulRunCallback));
    }

    public void OnRunFailed(int levelIndex, Action<ReviveResult> failedRunCallback)
    {
        mFailedRunCallback = failedRunCallback;

        // Lowers the configured score ratio by 0.1 and floors it at zero, e.g. 0.5 becomes 0.4 and
        // 0.05 becomes 0.
        float minimumRequiredScoreRatio = Mathf.Max(0, ReviveConfig.GetMinimumReviveScoreForLevel(GetCurrentLevelIndex()) - 0.1f);
        ReviveState.Instance.NotifyRevivePointReached(minimumRequiredScoreRatio);

        if (MissionState.Instance.HasActiveMission() && ReviveState.Instance.CanRevive(minimumRequiredScoreRatio))
        {
            // Removing before adding keeps the handler attached exactly once, even if it is still
            // attached from an earlier failure.
            RevivePopup.OnReviveResult -= OnReviveResult;
            RevivePopup.OnReviveResult += OnReviveResult;

            // Only the first level offers a timed revive
            if (CurrentProgress == 0)
            {
                RevivePopup.Show(ReviveMode.MissionTimed);
            }
            else
            {
                RevivePopup.Show(ReviveMode.MissionUntimed);
            }
        }
        else
        {
            // Without a revive the stored callback gets Stop first, then progress is cleared and
            // the game goes back to the title screen.
            NotifyFailedRunCompletion(ReviveResult.Stop);
            ResetProgressAndEndRun();
        }
    }

    private void OnReviveResult(ReviveResult reviveResult)
    {
        RevivePopup.OnReviveResult -= OnReviveResult;

        if (reviveResult == ReviveResult.Stop)
        {
            ResetProgressAndEndRun();
        }
        // Every result, Stop or not, is passed on to the callback stored by OnRunFailed.
        NotifyFailedRunCompletion(reviveResult);
    }

    private void ResetProgressAndEndRun()
    {
        CurrentProgress = 0;
        StartCoroutine(GoToTitleScreen());
    }

    private void NotifyFailedRunCompletion(ReviveResult reviveResult)
    {
        // The field is cleared before the call, so each stored callback runs at most once.
        Action<ReviveResult> callback = mFailedRunCallback;
        mFailedRunCallback = null;
        if (callback != null)
        {
            callback(reviveResult);
        }
    }

    private IEnumerator WaitAndHandleSuccessfulRun(Action successfulRunCallback)
    {
        yield return new WaitForSeconds(1);

        if (successfulRunCallback != null)
        {
            successfulRunCallback();
        }

        // Counted only after the wait and the callback, e.g. progress 3 becomes 4, equals
        // LEVEL_COUNT_PER_MISSION and marks the prize ready for the progress popup.
        CurrentProgress++;

        if (CurrentProgress == LEVEL_COUNT_PER_MISSION)
        {
            MissionState.Instance.MarkReadyToAwardPrice(MissionId.HarmlessSpree);
        }

        yield return StartCoroutine(GoToTitleScreen());
    }

    private IEnumerator GoToTitleScreen()
    {
        TitleScreen.StartTitleScreen();
        // The progress popup opens only after two frames have ended since the title screen was
        // started.
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        MissionProgressPopup.ShowIfMissionIsActive(PopupOpenMode.Auto);
    }

    private int GetCurrentLevelIndex()
    {
        // Example: row 1 at progress 2 reads level number 31 and returns index 30.
        return LEVEL_NUMBERS[MissionIndex][CurrentProgress] - 1;
    }
}
