/*
 * Decides when to offer a coin-paid skip of the best level and carries out the skip. Init wires
 * level-start, player-kill and best-level events. A kill raises the counter only in a regular
 * challenge, at the best level, with fill below that level's minimum revive score. A new best
 * level clears both the counter and the offered flag. Awake publishes the instance for static
 * access.
 */
using System;
using UnityEngine;

// Handles counting failed attempts on best level and sets start of skip mode.

public class SkipLevelController : MonoBehaviour
{
	public event Action<int> OnLevelSkipped;

	public static SkipLevelController Instance
	{
		get { return smInstance; }
	}

	const int REQUIRED_DEATH_COUNT = 3;
	const int REQUIRED_COIN_COUNT = 25;

	ChallengeType mCurrentChallengeType;

	int mDeathsAtBestLevel;
	bool mWasSkipOffered;

	GameRunController mGameRunController;
	LevelProgress mLevelProgress;
	KillSystem mKillSystem;

	static SkipLevelController smInstance;

	public bool ShouldOfferSkip()
	{
		// The count must equal 3 exactly, so the offer can appear only at the third counted death,
		// and never on the last level (index LevelCount - 1).
		return !mWasSkipOffered &&
			   mDeathsAtBestLevel == REQUIRED_DEATH_COUNT &&
			   ProfileState.CurrentLevel == ProfileState.BestLevel &&
			   ProfileState.CurrentLevel < LevelData.Instance.LevelCount - 1;
	}

	public bool CanSkip()
	{
		return CoinManager.Instance.CanAfford(REQUIRED_COIN_COUNT);
	}

	public void MarkSkipOffered()
	{
		mWasSkipOffered = true;
	}

	public void SkipLevel()
	{
		var prevLevelIndex = ProfileState.CurrentLevel;
		// Coins are deducted without checking the balance; SkipLevelPopup calls CanSkip first.
		CoinManager.Instance.TotalCoins -= REQUIRED_COIN_COUNT;
		// Clamped to the last level index.
		ProfileState.CurrentLevel = Mathf.Min(ProfileState.CurrentLevel + 1, LevelData.Instance.LevelCount - 1);

		if (OnLevelSkipped != null)
		{
			// Listeners receive the index of the skipped level, not of the new one.
			OnLevelSkipped(prevLevelIndex);
		}
	}

	public void Init(Scene scene)
	{
		mGameRunController = scene.GetObject<GameRunController>();
		mLevelProgress = scene.GetObject<LevelProgress>();
		mKillSystem = scene.GetSystem<KillSystem>();

		mGameRunController.OnLevelStarted += OnLevelStarted;
		mKillSystem.OnPlayerKilled += OnPlayerKilled;
		ProfileState.OnBestLevelChanged += OnBestLevelChanged;
	}

	void OnDestroy()
	{
		ProfileState.OnBestLevelChanged -= OnBestLevelChanged;
	}

	void OnLevelStarted(LevelMode levelMode, ChallengeType challengeType)
	{
		// Stored so that OnPlayerKilled can ignore kills outside regular challenges.
		mCurrentChallengeType = challengeType;
	}

	void OnBestLevelChanged()
	{
		mDeathsAtBestLevel = 0;
		mWasSkipOffered = false;
	}

	void OnPlayerKilled(PlayerDeathInfo playerDeathInfo)
	{
		var minReviveScore = ReviveConfig.GetMinimumReviveScoreForLevel(ProfileState.CurrentLevel);

		if (mCurrentChallengeType == ChallengeType.Regular &&
			mLevelProgress.TotalFillPercentage < minReviveScore &&
			ProfileState.CurrentLevel == ProfileState.BestLevel)
		{
			mDeathsAtBestLevel += 1;
		}
	}

	void Awake()
	{
		smInstance = this;
	}
}
