using TabTale.Plugins.PSDK;
using UnityEngine;

/// <summary>
/// Tracks only the latest request; a new call replaces the pending callback.
/// </summary>
class PsdkInterstitialService : InterstitialService {
  string mLocation = string.Empty;
  InterstitialCallback mCallback;

  public PsdkInterstitialService() {
    PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += OnLocationClosed;
  }

  public override void ShowInterstitial(string location, InterstitialCallback callback) {
    mLocation = location;
    mCallback = callback;
    var locationManager = PSDKMgr.Instance.GetLocationManagerService();
    locationManager.ReportLocation(location);
    // When no ad is ready, the callback runs before this method returns.
    if (locationManager.IsLocationReady(location)) {
      locationManager.Show(location);
    } else {
      NotifyInterstitialCompletion();
    }
  }

  private void NotifyInterstitialCompletion() {
    InterstitialCallback callback = mCallback;
    // Cleared before the callback runs, so a later close event for the same location does nothing
    // and a request made from the callback keeps its own location and callback.
    mLocation = string.Empty;
    mCallback = null;
    if (callback != null) {
      callback.Invoke();
    }
  }

  private void OnLocationClosed(string location, long attributes) {
    // Close events for other locations are ignored.
    if (mLocation.Equals(location)) {
      NotifyInterstitialCompletion();
    }
  }
}
