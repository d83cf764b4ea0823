/*
 * Defines the revive A/B option and a singleton config that gives the minimum score needed to
 * offer a revive.
 */
using System;
using UnityEngine;

[Serializable]
public class ReviveOption : AbOption {
    public float minimumScoreForRevive;
}

[Serializable]
public class ReviveOptions : AbOptions {
    public ReviveOption[] options;

    public override AbOption[] GetOptions() {
        return options;
    }
}

public class ReviveConfig : AbTestConfig {

    private static ReviveConfig smInstance = new ReviveConfig();

    public static ReviveConfig Instance {
        get { return smInstance; }
    }

    public float GetMinimumScoreForRevive() {
        // The option stores a percentage; 60 becomes 0.6.
        return (GetActiveOption() as ReviveOption).minimumScoreForRevive / 100f;
    }

    public static float GetMinimumReviveScoreForLevel(int levelIndex) {
        float minRevive = Instance.GetMinimumScoreForRevive();
        
        // Difficult levels lower the threshold by 0.1, clamped at 0: 0.6 becomes 0.5, and 0.05
        // becomes 0.
        if (LevelData.Instance.GetDifficultyForLevel(levelIndex) == Difficulty.Difficult) {
            minRevive -= 0.1f;
        }

        return Mathf.Max(0, minRevive);
    }

    protected override string GetStorageKey() {
        return "reviveGroupKey";
    }

    protected override string GetVariantNameKey() {
        return "reviveVariantKey";
    }
}
