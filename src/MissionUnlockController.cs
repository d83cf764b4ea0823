/*
 * Raises the HarmlessSpree mission's status as regular levels are cleared; Init must run for it to
 * hear GameRunController's success event.
 */
using UnityEngine;

public class MissionUnlockController : MonoBehaviour {

    public void Init(Scene scene)
    {
        GameRunController gameRunController = scene.GetObject<GameRunController>();
        gameRunController.OnLevelSuccessful += OnLevelSuccessful;
    }

    private void OnLevelSuccessful(ChallengeType challengeType, int levelIndex)
    {
        if (challengeType != ChallengeType.Regular)
        {
            return;
        }

        // Example: index 6 is level 7, which makes both calls; each does nothing once the status
        // is already past its step.
        int levelNumber = levelIndex + 1;

        // Announce missions
        if (levelNumber >= 3)
        {
            MissionState.Instance.MarkMissionReadyForAnnouncement(MissionId.HarmlessSpree);
        }

        // Unlock missions
        if (levelNumber >= 7)
        {
            MissionState.Instance.MarkMissionReadyToUnlock(MissionId.HarmlessSpree);
        }
    }
}
