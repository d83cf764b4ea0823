/*
 * Keeps the player's coin balance in a scene singleton. Awake loads it from PlayerPrefs, giving 5
 * coins on first run. TotalCoins writes every change back, clamps at zero and raises
 * OnTotalCoinsChanged only when the stored value actually changes.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinVisitsSinceLastSeenModel {
    public int registeredForDay;
    public int visitsSinceSeen;
}

public class CoinManager : MonoBehaviour {
    public event Action<int> OnTotalCoinsChanged;

    private int mTotalCoins;

    private static CoinManager smInstance;

    private const int INITIAL_COIN_COUNT = 5;

    private const string TOTAL_COINS_KEY = "totalCoins";

    public int TotalCoins {
        get {
            return mTotalCoins;
        }
        set {
            // Compares against the clamped value, so setting -3 while the balance is already 0
            // neither saves nor notifies.
            if (mTotalCoins == Mathf.Max(0, value)) {
                return;
            }

            mTotalCoins = Mathf.Max(0, value);

            PlayerPrefs.SetInt(TOTAL_COINS_KEY, mTotalCoins);

            if (OnTotalCoinsChanged != null) {
                OnTotalCoinsChanged.Invoke(mTotalCoins);
            }
        }
    }

    public bool CanAfford(int coinsNeeded) {
        return TotalCoins >= coinsNeeded;
    }

    private void Awake() {
        smInstance = this;

        mTotalCoins = PlayerPrefs.GetInt(TOTAL_COINS_KEY, INITIAL_COIN_COUNT);
    }

    public static CoinManager Instance {
        get {
            return smInstance;
        }
    }
}
