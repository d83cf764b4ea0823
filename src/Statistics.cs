/*
 * Collects gameplay statistics in a scene singleton. Most of them live in a StatisticsData object
 * saved as JSON under one PlayerPrefs key; the rebound and teleport totals use separate int keys.
 * Awake loads the JSON. Init must then be called with the scene to subscribe to run, kill, rebound
 * and teleport events, read the two totals and update the day streak. Rebound and teleport counts
 * grow in memory and are written, with their events, only when a run ends by cancel, success or
 * death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// lastDatePlayed holds DateTime.ToString text, and levelsPassedToday holds distinct level indexes
/// that are cleared when a new day starts.
/// </summary>
[Serializable]
class StatisticsData {
    public List<int> deathsByLevel = new List<int>();
    public List<string> playedSkins = new List<string>();

    public int skinsPlayedCount;
    public int reviveCount;

    public int totalDeathCount;
    public int deathsByProjectile;

    public int daysPlayedInARow = 1;
    public string lastDatePlayed = string.Empty;
    public List<int> levelsPassedToday = new List<int>();
}

public class Statistics : MonoBehaviour {

    private GameRunController mGameRunController;
    private KillSystem mKillSystem;
    private ReboundSystem mReboundSystem;
    private TeleportSystem mTeleportSystem;

    /// <summary>
    /// Kept outside mData, so it starts at 0 each launch and is never saved.
    /// </summary>
    private int mDeathsByTriangleInCurrentSession;

    private static Statistics smInstance;

    private const string STATISTICS_KEY = "statistics";
    private const string TOTAL_REBOUNDS_KEY = "totalRebounds";
    private const string TOTAL_TELEPORTATIONS_KEY = "totalTeleportations";

    private StatisticsData mData = new StatisticsData();

    public event Action<int> OnDaysPlayedInARowChanged;
    public event Action<int> OnSkinPlayCountChanged;
    public event Action<int> OnReviveCountChanged;
    public event Action<int> OnTotalDeathCountChanged;
    public event Action<int> OnDeathsByProjectileChanged;
    public event Action<int> OnDeathsByTriangleInCurrentSessionChanged;
    public event Action<int> OnLevelsPassedTodayChanged;
    public event Action<int, int> OnDeathsByLevelChanged; // death count, level index
    public event Action<int> OnTotalReboundsChanged;
    public event Action<int> OnTotalTeleportationsChanged;

    /// <summary>
    /// Each private setter here saves mData and raises its event only when the value really
    /// changes.
    /// </summary>
    public int DaysPlayedInARow {
        get {
            return mData.daysPlayedInARow;
        }
        private set {
            if (mData.daysPlayedInARow == value) {
                return;
            }

            mData.daysPlayedInARow = value;
            Save();

            if (OnDaysPlayedInARowChanged != null) {
                OnDaysPlayedInARowChanged(value);
            }
        }
    }

    public int ReviveCount {
        get {
            return mData.reviveCount;
        }
        private set {
            if (mData.reviveCount == value) {
                return;
            }

            mData.reviveCount = value;
            Save();

            if (OnReviveCountChanged != null) {
                OnReviveCountChanged(value);
            }
        }
    }

    public int TotalDeathCount {
        get {
            return mData.totalDeathCount;
        }
        private set {
            if (mData.totalDeathCount == value) {
                return;
            }

            mData.totalDeathCount = value;
            Save();

            if (OnTotalDeathCountChanged != null) {
                OnTotalDeathCountChanged(value);
            }
        }
    }

    public int DeathsByProjectile {
        get {
            return mData.deathsByProjectile;
        }
        private set {
            if (mData.deathsByProjectile == value) {
                return;
            }

            mData.deathsByProjectile = value;
            Save();

            if (OnDeathsByProjectileChanged != null) {
                OnDeathsByProjectileChanged(value);
            }
        }
    }
    
    public int DeathsByTriangleInCurrentSession {
        get {
            return mDeathsByTriangleInCurrentSession;
        }
        private set {
            if (mDeathsByTriangleInCurrentSession == value) {
                return;
            }

            mDeathsByTriangleInCurrentSession = value;

            if (OnDeathsByTriangleInCurrentSessionChanged != null) {
                OnDeathsByTriangleInCurrentSessionChanged(value);
            }
        }
    }
        
    /// <summary>
    /// Counts distinct Regular-challenge levels passed since the day last changed.
    /// </summary>
    public int LevelsPassedToday {
        get {
            return mData.levelsPassedToday.Count;
        }
    }

    public int SkinsPlayedCount {
        get {
            return mData.skinsPlayedCount;
        }
        private set {
            if (mData.skinsPlayedCount == value) {
                return;
            }

            mData.skinsPlayedCount = value;
            Save();

            if (OnSkinPlayCountChanged != null) {
                OnSkinPlayCountChanged(value);
            }
        }
    }

    /// <summary>
    /// Plain auto-properties: changes stay in memory until SavePostGameRunDataAndNotifyChanges
    /// writes them.
    /// </summary>
    public int TotalRebounds { get; set; }
    public int TotalTeleportations { get; set; }

    /// <summary>
    /// Call once per scene: each call adds another set of handlers to the same events.
    /// </summary>
    public void Init(Scene scene) {
        mGameRunController = scene.GetObject<GameRunController>();
        mKillSystem = scene.GetSystem<KillSystem>();
        mReboundSystem = scene.GetSystem<ReboundSystem>();
        mTeleportSystem = scene.GetSystem<TeleportSystem>();

        mGameRunController.OnLevelStarted += OnLevelStarted;
        mGameRunController.OnLevelSuccessful += OnLevelSuccessful;
        mKillSystem.OnPlayerKilled += OnPlayerKilled;
        mGameRunController.OnGameCancelled += OnGameCancelled;
        mReboundSystem.OnRebound += OnRebound;
        mTeleportSystem.OnTeleportationFinish += OnTeleportationFinish;

        // These loaded values become the baseline that SavePostGameRunDataAndNotifyChanges
        // compares against.
        TotalRebounds = PlayerPrefs.GetInt(TOTAL_REBOUNDS_KEY, 0);
        TotalTeleportations = PlayerPrefs.GetInt(TOTAL_TELEPORTATIONS_KEY, 0);

        UpdateSessionParameters();
    }

    public static Statistics Instance {
        get { return smInstance; }
    }

    private void Awake() {
        smInstance = this;

        // Reads "{}" when nothing is stored, which gives a fresh StatisticsData; a parse exception
        // is swallowed and the initial empty data is kept.
        try {
            string rawStats = PlayerPrefs.GetString(STATISTICS_KEY, "{}");

            if (rawStats != null) {
                mData = JsonUtility.FromJson<StatisticsData>(rawStats);
            }
        } catch (Exception) {
            
        }
    }

    private void OnRebound() {
        TotalRebounds++;
    }

    private void OnTeleportationFinish(Entity teleportEntity) {
        TotalTeleportations++;
    }

    /// <summary>
    /// An empty or unparsable stored date reads as now, so the first session yields a day
    /// difference of 0.
    /// </summary>
    private DateTime LastDatePlayed {
        get {
            if (DateTime.TryParse(mData.lastDatePlayed, out DateTime dateTime)) {
                return dateTime;
            }

            return DateTime.Now;
        }
        set {
            mData.lastDatePlayed = value.ToString();
            Save();
        }
    }

    private void UpdateSessionParameters() {
        // Days played in a row
        DateTime now = DateTime.Now;
        
        // Last played two calendar days ago gives 2 and resets the streak to 1; yesterday gives 1
        // and extends it by one; today gives 0 and leaves it unchanged.
        int dayDifference = (now.Date - LastDatePlayed.Date).Days;
        
        // Stored right away, so a later Init on the same day sees a difference of 0.
        LastDatePlayed = now;

        if (dayDifference > 1) {
            DaysPlayedInARow = 1;
        } else if (dayDifference == 1) {
            DaysPlayedInARow++;
        }

        // A negative difference, from a clock set back, changes neither the streak nor today's
        // list.
        if (dayDifference > 0) {
            mData.levelsPassedToday.Clear();
            Save();
        }
    }

    /// <summary>
    /// Revive runs count as revives, and the first run with each distinct skin name increases
    /// SkinsPlayedCount.
    /// </summary>
    private void OnLevelStarted(LevelMode levelMode, ChallengeType challengeType) {
        if (levelMode == LevelMode.Revive
            || levelMode == LevelMode.CoinsRevive) {
            ReviveCount++;
        }

        string skinName = SkinState.CurrentSkin.ToString();
        int index = mData.playedSkins.IndexOf(skinName);

        if (index == -1) {
            mData.playedSkins.Add(skinName);

            Save();

            SkinsPlayedCount++;
        }
    }

    /// <summary>
    /// A cancelled run still writes the rebound and teleport totals.
    /// </summary>
    private void OnGameCancelled() {
        SavePostGameRunDataAndNotifyChanges();
    }

    private void OnLevelSuccessful(ChallengeType challengeType, int levelIndex) {
        // Only progression levels count toward today's passes, but rebound and teleport totals are
        // still saved at the end of any successful run.
        if (challengeType != ChallengeType.Regular) {
            SavePostGameRunDataAndNotifyChanges();
            return; // Not significant
        }

        // Passing the same level twice in one day counts once.
        if (!mData.levelsPassedToday.Contains(levelIndex)) {
            mData.levelsPassedToday.Add(levelIndex);

            Save();

            if (OnLevelsPassedTodayChanged != null) {
                OnLevelsPassedTodayChanged(mData.levelsPassedToday.Count);
            }
        }

        SavePostGameRunDataAndNotifyChanges();
    }

    /// <summary>
    /// Every death counts toward the total and the current level. Projectile deaths are saved
    /// across sessions; triangle deaths count only for this session.
    /// </summary>
    private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo) {
        TotalDeathCount++;

        if (playerDeathInfo.obstacleType == EntityType.Projectile) {
            DeathsByProjectile++;
        } else if (playerDeathInfo.obstacleType == EntityType.Triangle) {
            DeathsByTriangleInCurrentSession++;
        }

        // CurrentLevel is used directly as the index into deathsByLevel.
        IncreaseDeathCountForLevel(ProfileState.CurrentLevel);

        SavePostGameRunDataAndNotifyChanges();
    }

    private void IncreaseDeathCountForLevel(int levelIndex) {
        // This must leave at least levelIndex + 1 entries for the increment below.
        Utils.ResizeUpwards(ref mData.deathsByLevel, levelIndex + 1);

        mData.deathsByLevel[levelIndex]++;
        Save();

        if (OnDeathsByLevelChanged != null) {
            OnDeathsByLevelChanged(mData.deathsByLevel[levelIndex], levelIndex);
        }
    }

    /// <summary>
    /// Levels past the end of the list have no recorded deaths and read as 0.
    /// </summary>
    private int GetDeathCountForLevel(int levelIndex) {
        if (levelIndex < mData.deathsByLevel.Count) {
            return mData.deathsByLevel[levelIndex];
        }

        return 0;
    }

    /// <summary>
    /// Writes the whole StatisticsData each time it is called.
    /// </summary>
    private void Save() {
        string rawStats = JsonUtility.ToJson(mData);
        PlayerPrefs.SetString(STATISTICS_KEY, rawStats);
    }

    /// <summary>
    /// Compares the in-memory totals with the stored ones, so only totals that moved are written
    /// and announced. For example, 40 stored rebounds and 43 in memory writes 43 and fires
    /// OnTotalReboundsChanged(43).
    /// </summary>
    private void SavePostGameRunDataAndNotifyChanges() {
        int lastTotalRebounds = PlayerPrefs.GetInt(TOTAL_REBOUNDS_KEY, 0);
        if (lastTotalRebounds != TotalRebounds) {
            PlayerPrefs.SetInt(TOTAL_REBOUNDS_KEY, TotalRebounds);

            if (OnTotalReboundsChanged != null) {
                OnTotalReboundsChanged(TotalRebounds);
            }
        }

        int lastTotalTeleportations = PlayerPrefs.GetInt(TOTAL_TELEPORTATIONS_KEY, 0);
        if (lastTotalTeleportations != TotalTeleportations) {
            PlayerPrefs.SetInt(TOTAL_TELEPORTATIONS_KEY, TotalTeleportations);

            if (OnTotalTeleportationsChanged != null) {
                OnTotalTeleportationsChanged(TotalTeleportations);
            }
        }
    }
}
