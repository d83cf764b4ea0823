/*
 * Tracks which option of an A/B-tested set is active, and keeps the chosen option id and variant
 * name in PlayerPrefs under keys that subclasses supply. The constructor reads both stored strings
 * back. SetAbOptions must be called before GetActiveOption or GetActiveOptionIndex. Those look up
 * the stored id and fall back to the default option's index when the id is missing or matches no
 * option.
 */
using System;
using UnityEngine;

public abstract class AbTestConfig {
    protected string mCurrentOptionId;
    protected string mCurrentVariantName;

    protected AbOptions mAbOptions;

    protected abstract string GetStorageKey();
    protected abstract string GetVariantNameKey();

    /// <summary>
    /// Calls the overridden key methods during base construction, before any subclass constructor
    /// body runs, so those overrides must not depend on subclass fields.
    /// </summary>
    public AbTestConfig() {
        mCurrentOptionId = PlayerPrefs.GetString(GetStorageKey());
        mCurrentVariantName = PlayerPrefs.GetString(GetVariantNameKey());
    }

    public void SetAbOptions(AbOptions options) {
        mAbOptions = options;
    }

    public virtual void UseDefaultOption(string variantName) {
        mCurrentOptionId = mAbOptions.defaultOption;
        mCurrentVariantName = variantName;

        PlayerPrefs.SetString(GetStorageKey(), mAbOptions.defaultOption);
        PlayerPrefs.SetString(GetVariantNameKey(), variantName);
    }

    public virtual void UseOptionId(string optionId, string variantName) {
        mCurrentOptionId = optionId;
        mCurrentVariantName = variantName;

        PlayerPrefs.SetString(GetStorageKey(), optionId);
        PlayerPrefs.SetString(GetVariantNameKey(), variantName);
    }

    public string GetVariantName() {
        return mCurrentVariantName;
    }

    protected AbOption GetActiveOption() {
        return mAbOptions.GetOptions()[GetActiveOptionIndex()];
    }

    /// <summary>
    /// Returns -1 only when neither the stored id nor defaultOption matches any option.
    /// </summary>
    protected int GetActiveOptionIndex() {
        int index = -1;

        if (mCurrentOptionId != null) {
            index = Array.FindIndex(mAbOptions.GetOptions(), option => option.optionId == mCurrentOptionId);
        }

        if (index == -1) {
            index = Array.FindIndex(mAbOptions.GetOptions(), option => option.optionId == mAbOptions.defaultOption);
        }

        return index;
    }
}
