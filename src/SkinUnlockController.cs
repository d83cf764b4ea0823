/*
 * Turns gameplay statistics and level progress into skin unlocks. Awake subscribes to ten
 * Statistics change events. Each handler compares the new value with fixed thresholds and asks
 * SkinState to unlock every skin whose threshold is met, so the same skin is requested again on
 * each later change. Init also listens for passed levels and at once applies the level thresholds
 * to the saved best level, which catches up on progress made earlier.
 */
using UnityEngine;

public class SkinUnlockController : MonoBehaviour
{
	void Awake()
	{
		Statistics.Instance.OnDaysPlayedInARowChanged += OnDaysPlayedInARowChanged;
		Statistics.Instance.OnReviveCountChanged += OnReviveCountChanged;
		Statistics.Instance.OnTotalDeathCountChanged += OnTotalDeathCountChanged;
		Statistics.Instance.OnDeathsByProjectileChanged += OnDeathsByProjectileChanged;
		Statistics.Instance.OnDeathsByTriangleInCurrentSessionChanged += OnDeathsByTriangleInCurrentSessionChanged;
		Statistics.Instance.OnDeathsByLevelChanged += OnDeathsByLevelChanged;
		Statistics.Instance.OnSkinPlayCountChanged += OnSkinPlayCountChanged;
		Statistics.Instance.OnLevelsPassedTodayChanged += OnLevelsPassedTodayChanged;
		Statistics.Instance.OnTotalReboundsChanged += OnTotalReboundsChanged;
		Statistics.Instance.OnTotalTeleportationsChanged += OnTotalTeleportationsChanged;
	}

	public void Init(Scene scene)
	{
		var gameRunController = scene.GetObject<GameRunController>();
		gameRunController.OnLevelSuccessful += OnLevelSuccessful;

		// BestLevel is a zero-based index, so +1 gives the level number reached; a BestLevel of 16
		// gives 17, which unlocks PotusStick.
		UnlockSkinsByLevelReached(ProfileState.BestLevel + 1);
	}

	//----------------------------------------------------------------------
	// DATA HANDLERS
	//----------------------------------------------------------------------

	void OnDaysPlayedInARowChanged(int daysPlayedInARow)
	{
		// These are exact matches, so only the days on which the streak reaches 2 or 3 unlock
		// anything; a streak of 4 requests nothing.
		if (daysPlayedInARow == 2)
		{
			SkinState.UnlockSkin(Skin.Unicorn);
		}
		else if (daysPlayedInARow == 3)
		{
			SkinState.UnlockSkin(Skin.Lucifer);
		}
	}

	void OnReviveCountChanged(int reviveCount)
	{
		// The checks are independent, so a count of 10 requests Santa, Pirate and Angel together.
		if (reviveCount >= 1)
		{
			SkinState.UnlockSkin(Skin.Santa);
		}

		if (reviveCount >= 3)
		{
			SkinState.UnlockSkin(Skin.Pirate);
		}

		if (reviveCount >= 10)
		{
			SkinState.UnlockSkin(Skin.Angel);
		}

		if (reviveCount >= 25)
		{
			SkinState.UnlockSkin(Skin.AngelNinja);
		}

		if (reviveCount >= 50)
		{
			SkinState.UnlockSkin(Skin.AngelKing);
		}
	}

	void OnTotalDeathCountChanged(int totalDeathCount)
	{
		if (totalDeathCount >= 25)
		{
			SkinState.UnlockSkin(Skin.Scream);
		}

		if (totalDeathCount >= 250)
		{
			SkinState.UnlockSkin(Skin.ScreamNinja);
		}

		if (totalDeathCount >= 2500)
		{
			SkinState.UnlockSkin(Skin.KingScreamNinja);
		}
	}

	void OnDeathsByProjectileChanged(int deathsByProjectile)
	{
		if (deathsByProjectile >= 20)
		{
			SkinState.UnlockSkin(Skin.Cowboy);
		}
	}

	void OnDeathsByTriangleInCurrentSessionChanged(int deathsByTriangleInCurrentSession)
	{
		// A second route to Unicorn besides the two-day streak; this count covers the current
		// session only.
		if (deathsByTriangleInCurrentSession >= 15)
		{
			SkinState.UnlockSkin(Skin.Unicorn);
		}
	}

	void OnDeathsByLevelChanged(int deaths, int levelIndex)
	{
		// The thresholds apply to the death count of whichever level changed; levelIndex itself is
		// not used.
		if (deaths >= 5)
		{
			SkinState.UnlockSkin(Skin.SkeletMan);
		}

		if (deaths >= 20)
		{
			SkinState.UnlockSkin(Skin.SkeletNinja);
		}

		if (deaths >= 50)
		{
			SkinState.UnlockSkin(Skin.SkeltKing);
		}
	}

	void OnSkinPlayCountChanged(int skinsPlayedCount)
	{
		if (skinsPlayedCount >= 4)
		{
			SkinState.UnlockSkin(Skin.Fashionista);
		}

		if (skinsPlayedCount >= 10)
		{
			SkinState.UnlockSkin(Skin.FashionNinja);
		}
	}

	void OnLevelsPassedTodayChanged(int levelsPassedToday)
	{
		if (levelsPassedToday >= 10)
		{
			SkinState.UnlockSkin(Skin.Ninja);
		}

		if (levelsPassedToday >= 20)
		{
			SkinState.UnlockSkin(Skin.BlueNinja);
		}

		if (levelsPassedToday >= 35)
		{
			SkinState.UnlockSkin(Skin.YellowNinja);
		}
	}

	void OnLevelSuccessful(ChallengeType challengeType, int levelIndex)
	{
		// Only regular challenges count toward level unlocks.
		if (challengeType == ChallengeType.Regular)
		{
			// levelIndex is the zero-based level just passed, so the next level's number is
			// levelIndex + 2; passing index 15 reaches level 17.
			UnlockSkinsByLevelReached(levelIndex + 2);
		}
	}

	void UnlockSkinsByLevelReached(int levelNumberReached)
	{
		// Takes a one-based level number and requests every skin whose threshold is at or below
		// it; 100 requests the first five skins.
		if (levelNumberReached >= 17)
		{
			SkinState.UnlockSkin(Skin.PotusStick);
		}

		if (levelNumberReached >= 42)
		{
			SkinState.UnlockSkin(Skin.RobinHood);
		}

		if (levelNumberReached >= 69)
		{
			SkinState.UnlockSkin(Skin.StickyMinaj);
		}

		if (levelNumberReached >= 82)
		{
			SkinState.UnlockSkin(Skin.TurtleNinja);
		}

		if (levelNumberReached >= 100)
		{
			SkinState.UnlockSkin(Skin.Merlin);
		}

		if (levelNumberReached >= 130)
		{
			SkinState.UnlockSkin(Skin.Raindeer);
		}

		if (levelNumberReached >= 140)
		{
			SkinState.UnlockSkin(Skin.Gift);
		}
	}

	void OnTotalReboundsChanged(int totalRebounds)
	{
		if (totalRebounds >= 50)
		{
			SkinState.UnlockSkin(Skin.DizzyDude);
		}
	}

	void OnTotalTeleportationsChanged(int totalTeleportations)
	{
		// At 50 teleportations both Snowman and Gingerbread are requested.
		if (totalTeleportations >= 20)
		{
			SkinState.UnlockSkin(Skin.Snowman);
		}

		if (totalTeleportations >= 50)
		{
			SkinState.UnlockSkin(Skin.Gingerbread);
		}
	}
}
