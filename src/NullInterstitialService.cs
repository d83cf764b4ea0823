/*
 * Logs the location and runs any callback right away, before returning.
 */
using UnityEngine;

public class NullInterstitialService : InterstitialService {
  public override void ShowInterstitial(string location, InterstitialCallback callback) {
    Debug.Log("Showing interstitial: " + location);
    if (callback != null) {
      callback.Invoke();
    }
  }
}
