/*
 * Tracks how many revives a run has used and whether the level's fill percentage is high enough
 * for one, and reports the resulting revive status to ReviveEventDispatcher.
 */
using UnityEngine;

public class ReviveState : MonoBehaviour {

    private LevelProgress mLevelProgress;

    /// <summary>
    /// Reset sets -1 for no revive used; each RequestRevive adds one, and revives stay available
    /// while it is below MAX_REVIVES.
    /// </summary>
    private int mCurrentReviveIndex;

    private const int MAX_REVIVES = 3;
    private readonly int[] REQUIRED_COINS = new int[] { 10, 25, 50 };

    private static ReviveState smInstance;
    public static ReviveState Instance
    {
        get { return smInstance; }
    }

    public void Init(Scene scene)
    {
        mLevelProgress = scene.GetObject<LevelProgress>();
    }

    public int RequiredCoins
    {
        // Example: -1 costs 0 coins, 0 costs 10, 1 costs 25, and 2 or more cost 50 because the
        // index is clamped to the last entry.
        get { return mCurrentReviveIndex >= 0 ? REQUIRED_COINS[Mathf.Min(mCurrentReviveIndex, REQUIRED_COINS.Length - 1)] : 0; }
    }

    public void Reset()
    {
        mCurrentReviveIndex = -1;
    }

    public void RequestRevive()
    {
        mCurrentReviveIndex++;
    }

    public bool CanRevive(float minimumRequiredScore)
    {
        return HasRevives() && HasMinimumScoreForRevive(minimumRequiredScore);
    }

    public void NotifyRevivePointReached(float minimumRequiredScore)
    {
        ReviveEventDispatcher.NotifyRevivePointReached(DetermineReviveStatus(minimumRequiredScore));
    }

    private bool HasRevives()
    {
        return mCurrentReviveIndex < MAX_REVIVES;
    }

    private ReviveStatus DetermineReviveStatus(float minimumRequiredScore)
    {
        // Checked in this order, so a low score reports NotOffered even when no revives are left
        // or RvService has nothing available.
        if (!HasMinimumScoreForRevive(minimumRequiredScore)) {
            return ReviveStatus.NotOffered;
        }

        if (!HasRevives())
        {
            return ReviveStatus.NoRevivesLeft;
        }

        if (!RvService.Instance.IsRvAvailable())
        {
            return ReviveStatus.RvNotAvailable;
        }

        return ReviveStatus.Offered;
    }

    private bool HasMinimumScoreForRevive(float minimumRequiredScore)
    {
        return mLevelProgress.TotalFillPercentage >= minimumRequiredScore;
    }


    private void Awake()
    {
        smInstance = this;
    }
}
