/*
 * Reports level-based achievements to the social service. Init subscribes to passed levels and
 * checks the saved best level straight away. Each check covers all five achievement types and asks
 * the service to unlock, at full progress, any type whose PlayerPrefs key is absent and whose
 * required level has been reached.
 */
using UnityEngine;

public class SocialAchievementsController : MonoBehaviour
{
	/// <summary>
	/// These three arrays run in parallel, ordered by SocialAchievementType value minus one.
	/// </summary>
	readonly string[] achievementKeys = new[]
	{
		"ACHIEVEMENT_ID_1",
		"ACHIEVEMENT_ID_2",
		"ACHIEVEMENT_ID_3",
		"ACHIEVEMENT_ID_4",
		"ACHIEVEMENT_ID_5",
	};

	readonly string[] achievementPrefKeys = new[]
	{
		"baseRunAchievement",
		"keepRunningAchievement",
		"runWildAchievement",
		"runnerUpAchievement",
		"runForYourLifeAchievement",
	};

	/// <summary>
	/// One-based level numbers required for each achievement.
	/// </summary>
	readonly int[] achievementLevelRequired = new[]
	{
		2,
		10,
		20,
		42,
		81,
	};

	public void Init(Scene scene)
	{
		scene.GetObject<GameRunController>().OnLevelSuccessful += OnLevelSuccessful;
		UnlockAchievementsByLevelReached(ProfileState.BestLevel);
	}

	void OnLevelSuccessful(ChallengeType challengeType, int levelIndex)
	{
		if (challengeType == ChallengeType.Regular)
		{
			UnlockAchievementsByLevelReached(levelIndex);
		}
	}

	void UnlockAchievementsByLevelReached(int levelIndex)
	{
		CheckLevelCompleteAchievement(SocialAchievementType.BASE_RUN, levelIndex);
		CheckLevelCompleteAchievement(SocialAchievementType.KEEP_RUNNING, levelIndex);
		CheckLevelCompleteAchievement(SocialAchievementType.RUN_WILD, levelIndex);
		CheckLevelCompleteAchievement(SocialAchievementType.RUNNER_UP, levelIndex);
		CheckLevelCompleteAchievement(SocialAchievementType.RUN_FOR_YOUR_LIFE, levelIndex);
	}

	void CheckLevelCompleteAchievement(SocialAchievementType type, int level)
	{
		var prefKey = GetAchievementPrefKey(type);

		// The required values are level numbers while level is a zero-based index, hence the -1;
		// an entry requiring 42 is met at index 41.
		if (!PlayerPrefs.HasKey(prefKey) && level >= GetAchievementLevelRequired(type) - 1)
		{
			UnlockAchievement(GetAchievementKey(type), 100f, prefKey);
		}
	}

	void UnlockAchievement(string achievementKey, float progress, string prefKey)
	{
		SocialAchievementsService.Instance.UnlockAchievement(achievementKey, progress, prefKey);
	}

	void OnLoggedIn()
	{
		UnlockAchievementsByLevelReached(ProfileState.BestLevel);
	}

	int GetAchievementIndex(SocialAchievementType type)
	{
		// Enum values must start at 1 to line up with array index 0.
		return (int) type - 1;
	}

	string GetAchievementKey(SocialAchievementType type)
	{
		return achievementKeys[GetAchievementIndex(type)];
	}

	string GetAchievementPrefKey(SocialAchievementType type)
	{
		return achievementPrefKeys[GetAchievementIndex(type)];
	}

	int GetAchievementLevelRequired(SocialAchievementType type)
	{
		return achievementLevelRequired[GetAchievementIndex(type)];
	}
}
