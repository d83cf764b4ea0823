/*
 * Defines the coin-reward A/B options, coins per rewarded video and daily allowance, and a
 * singleton config that reads them from the active option and stores its choice under its own
 * keys.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinOption : AbOption {
    public int coinsRewardedFromRv;
    public int dailyRvAllowed;
}

[Serializable]
public class CoinOptions : AbOptions {
    public CoinOption[] options;

    public override AbOption[] GetOptions() {
        return options;
    }
}

public class CoinConfig : AbTestConfig {

    private static CoinConfig smInstance = new CoinConfig();

    public static CoinConfig Instance {
        get { return smInstance; }
    }

    /// <summary>
    /// A negative daily allowance, such as -1, is treated as having no daily limit.
    /// </summary>
    public bool HasInfiniteRvs() {
        return GetNumberOfDailyRvAllowed() < 0;
    }

    public int GetNumberOfDailyRvAllowed() {
        return (GetActiveOption() as CoinOption).dailyRvAllowed;
    }

    public int GetCoinsRewardedFromRv() {
        return (GetActiveOption() as CoinOption).coinsRewardedFromRv;
    }

    protected override string GetStorageKey() {
        return "groupKey";
    }

    protected override string GetVariantNameKey() {
        return "groupVariantKey";
    }
}
