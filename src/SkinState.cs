/*
 * Tracks the selected skin, the unlocked skins and an unseen-unlock flag in PlayerPrefs. The skin
 * is stored by name, the unlocked list as JSON of a SkinLockState and the flag as an int. A static
 * constructor loads them on first use. Availability depends on MissionConfig: while missions are
 * off, Astronaut can be neither selected nor unlocked, and CurrentSkin reports Default. UnlockSkin
 * marks the new skin as pending and sets the unseen flag; ResetPendingSkin and MarkAllSkinsSeen
 * clear them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class SkinLockState {
    public string[] unlockedSkins;
}

public static class SkinState {
    
    private static Skin mCurrentSkin;
    private static List<string> mUnlockedSkins = new List<string>();
    private static Skin? mPendingSkin;

    private const string CURRENT_SKIN_KEY = "currentSkin";
    private const string UNLOCKED_SKINS_KEY = "unlockedSkins";
    private const string HAS_UNSEEN_SKINS_KEY = "hasUnseenSkins";


   /// <summary>
   /// If SkinFromSkinName throws on the stored name, the exception is caught and Default is used.
   /// </summary>
   static SkinState() {
        try {
            string skinName = PlayerPrefs.GetString(CURRENT_SKIN_KEY, Skin.Default.ToString());
            mCurrentSkin = SkinUtils.SkinFromSkinName(skinName);
        } catch (Exception) {
            mCurrentSkin = Skin.Default;
        }

        string unlockedSkins = PlayerPrefs.GetString(UNLOCKED_SKINS_KEY);
        if (unlockedSkins != null) {
            SkinLockState skinLockState = JsonUtility.FromJson<SkinLockState>(unlockedSkins);

            // When parsing yields no object, the list starts with only Default unlocked.
            if (skinLockState != null) {
                mUnlockedSkins = new List<string>(skinLockState.unlockedSkins);
            } else {
                mUnlockedSkins = new List<string> { Skin.Default.ToString() };
            }
        }
    }

    public static event Action OnCurrentSkinChanged;
    public static event Action<Skin> OnSkinUnlocked;
    public static event Action OnHasUnseenSkinsChanged;

    public static Skin CurrentSkin {
        get {
            // The stored skin is kept even while it is unavailable, so it comes back once it
            // becomes available again.
            if (IsSkinAvailable(mCurrentSkin)) {
                return mCurrentSkin;
            }

            return Skin.Default;
        }
        set {
            if ((mCurrentSkin != value) && IsSkinAvailable(value)) {
                mCurrentSkin = value;
                PlayerPrefs.SetString(CURRENT_SKIN_KEY, value.ToString());

                if (OnCurrentSkinChanged != null) {
                    OnCurrentSkinChanged();
                }
            }
        }
    }

    public static Skin? PendingSkin {
        get {
            return mPendingSkin;
        }
    }

    public static void ResetPendingSkin() {
        mPendingSkin = null;
    }

    public static bool HasUnseenSkins {
        get { return PlayerPrefs.GetInt(HAS_UNSEEN_SKINS_KEY, 0) != 0; }
        private set {
            // Only a real change is written and announced.
            if (HasUnseenSkins == value) {
                return;
            }
            PlayerPrefs.SetInt(HAS_UNSEEN_SKINS_KEY, value ? 1 : 0);
            if (OnHasUnseenSkinsChanged != null) {
                OnHasUnseenSkinsChanged();
            }
        }
    }

    public static void MarkAllSkinsSeen() {
        HasUnseenSkins = false;
    }

    public static void UnlockSkin(Skin skin) {
        // Already-unlocked skins are ignored, so each name appears once in the list and
        // OnSkinUnlocked fires once per skin.
        if (IsSkinAvailable(skin) && !IsSkinUnlocked(skin)) {
            mUnlockedSkins.Add(skin.ToString());

            // The whole list is re-serialized and stored on every unlock.
            SkinLockState skinLockState = new SkinLockState{
                unlockedSkins = mUnlockedSkins.ToArray()
            };

            var json = JsonUtility.ToJson(skinLockState);
            PlayerPrefs.SetString(UNLOCKED_SKINS_KEY, json);

            // Only the most recent unlock is kept as pending.
            mPendingSkin = skin;
            HasUnseenSkins = true;

            Debug.Log("Unlocked skin: " + skin.ToString());

            if (OnSkinUnlocked != null) {
                OnSkinUnlocked(skin);
            }
        }
    }

    public static bool IsSkinAvailable(Skin skin) {
        if (skin == Skin.Astronaut &&
            !MissionConfig.Instance.IsEnabled()) {
            return false;
        }
        return true;
    }

    public static bool IsSkinUnlocked(Skin skin) {
        return mUnlockedSkins.Contains(skin.ToString());
    }
}
