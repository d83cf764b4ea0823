/*
 * Persists the current and best level in PlayerPrefs, both starting at 0, and raises an event for
 * each change. Setting CurrentLevel to a new value saves it and notifies, then raises BestLevel
 * when the new level is higher than the old best.
 */
using System;
using UnityEngine;

public static class ProfileState {

    private const string CURRENT_LEVEL_KEY = "currentLevel";
    private const string BEST_LEVEL_KEY = "bestLevel";
    private const string INTRO_TUTORIAL_KEY = "introTutorial";

    public static event Action OnCurrentLevelChanged;
    public static event Action OnBestLevelChanged;

    public static int CurrentLevel {
        get {
            return PlayerPrefs.GetInt(CURRENT_LEVEL_KEY, 0);
        }
        set {
            // The getter reads PlayerPrefs each time, so this compares against the stored value.
            if (CurrentLevel != value) {
                PlayerPrefs.SetInt(CURRENT_LEVEL_KEY, value);

                if (OnCurrentLevelChanged != null) {
                    OnCurrentLevelChanged();
                }
                
                // If it's the best one
                if (value > BestLevel) {
                    BestLevel = value;
                }
            }
        }
    }

    public static int BestLevel {
        get {
            return PlayerPrefs.GetInt(BEST_LEVEL_KEY, 0);
        }
        set {
            // Unlike CurrentLevel, this saves and notifies even when the value is unchanged.
            PlayerPrefs.SetInt(BEST_LEVEL_KEY, value);

            if (OnBestLevelChanged != null) {
                OnBestLevelChanged();
            }
        }
    }
}
