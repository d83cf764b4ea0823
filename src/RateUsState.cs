/*
 * Decides when the rating prompt may appear. It never appears after a rating was given or the
 * prompt was suppressed, both persisted. It shows at most once per session and only once the best
 * level is at least 6 and 180 seconds have passed since startup.
 */
using UnityEngine;

public static class RateUsState {

    private const string WAS_RATE_GIVEN_KEY = "wasRateGiven";
    private const string IS_SUPPRESSED_KEY = "isRateUsSupressed";

    public static bool IsEligibleForRateUs() {
        return !IsSupressed() &&
            !WasRateGiven() &&
            !mWasRateUsShownThisSession &&
            ProfileState.BestLevel >= 6 &&
            Time.realtimeSinceStartup >= 180; // seconds
    }

    public static void MarkRateUsShownThisSession() {
        mWasRateUsShownThisSession = true;
    }

    public static void MarkRateGiven() {
        PlayerPrefs.SetInt(WAS_RATE_GIVEN_KEY, 1);
    }

    private static bool WasRateGiven() {
        return PlayerPrefs.GetInt(WAS_RATE_GIVEN_KEY, 0) != 0;
    }

    public static void Suppress() {
        PlayerPrefs.SetInt(IS_SUPPRESSED_KEY, 1);
    }

    public static bool IsSupressed() {
        return PlayerPrefs.GetInt(IS_SUPPRESSED_KEY, 0) != 0;
    }

    /// <summary>
    /// Not persisted, so it is false again on each app launch.
    /// </summary>
    static bool mWasRateUsShownThisSession = false;
}
