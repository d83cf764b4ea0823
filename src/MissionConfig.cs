/*
 * Defines the on/off mission option for an A/B test and a singleton config whose assignment is
 * write-once. Once an option id is stored under its storage key, later UseDefaultOption or
 * UseOptionId calls are logged and ignored. The first assignment therefore persists across
 * sessions.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionOption : AbOption {
    public bool isEnabled;
}

[Serializable]
public class MissionOptions : AbOptions {
    public MissionOption[] options;

    public override AbOption[] GetOptions() {
        return options;
    }
}

public class MissionConfig : AbTestConfig {

    private static MissionConfig smInstance = new MissionConfig();

    public static MissionConfig Instance {
        get { return smInstance; }
    }

    public override void UseDefaultOption(string variantName) {
        // HasKey checks the persisted store, not the in-memory fields, so the lock holds after
        // restarts too.
        if (PlayerPrefs.HasKey(GetStorageKey())) {
            Debug.LogError("Zaldezo option already set");
            return;
        }

        Debug.LogError("Zaldezo setting default");
        base.UseDefaultOption(variantName);
    }

    public override void UseOptionId(string optionId, string variantName) {
        if (PlayerPrefs.HasKey(GetStorageKey())) {
            Debug.LogError("Zaldezo option already set");
            return;
        }

        Debug.LogError(string.Format("Zaldezo setting option {0}", optionId));
        base.UseOptionId(optionId, variantName);
    }

    /// <summary>
    /// SkinState uses this result to decide whether the Astronaut skin is available.
    /// </summary>
    public bool IsEnabled() {
        return (GetActiveOption() as MissionOption).isEnabled;
    }

    protected override string GetStorageKey() {
        return "missionGroupKey";
    }

    protected override string GetVariantNameKey() {
        return "missionVariantKey";
    }
}
