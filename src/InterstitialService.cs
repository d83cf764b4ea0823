/// <summary>
/// Holds the interstitial ad service for the whole process. It starts as NullInterstitialService
/// until SetServiceImplementation replaces it, and ShowInterstitial takes an optional completion
/// callback.
/// </summary>
public abstract class InterstitialService {
  private static InterstitialService mService = new NullInterstitialService();

  public static InterstitialService Instance {
    get {
      return mService;
    }
  }

  public abstract void ShowInterstitial(string location, InterstitialCallback callback = null);

  public static void SetServiceImplementation(InterstitialService service) {
    InterstitialService.mService = service;
  }
}
