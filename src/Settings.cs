/*
 * Exposes sound, music and vibration toggles stored as 1/0 ints in PlayerPrefs; each counts as
 * enabled while nothing is stored. Every setter writes and raises OnSettingsChanged even when the
 * value is unchanged. The event carries no argument, so listeners must read the properties to
 * learn the state.
 */
using System;
using UnityEngine;

public static class Settings {
    public static event Action OnSettingsChanged;

    private const string SOUND_KEY = "sound";
    private const string MUSIC_KEY = "music";
    private const string VIBRATION_KEY = "vibration";

    public static bool IsSoundEnabled {
        get {
            // Any nonzero stored value counts as enabled.
            return PlayerPrefs.GetInt(SOUND_KEY, 1) != 0;
        }
        set {
            PlayerPrefs.SetInt(SOUND_KEY, value ? 1 : 0);
            NotifySettingsChanged();
        }
    }

    public static bool IsMusicEnabled {
        get {
            return PlayerPrefs.GetInt(MUSIC_KEY, 1) != 0;
        }
        set {
            PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0);
            NotifySettingsChanged();
        }
    }

    public static bool IsVibrationEnabled {
        get {
            return PlayerPrefs.GetInt(VIBRATION_KEY, 1) != 0;
        }
        set {
            PlayerPrefs.SetInt(VIBRATION_KEY, value ? 1 : 0);
            NotifySettingsChanged();
        }
    }

    private static void NotifySettingsChanged() {
        if (OnSettingsChanged != null) {
            OnSettingsChanged();
        }
    }
}
