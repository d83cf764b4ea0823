/// <summary>
/// Called when an interstitial ad is closed or was not shown.
/// </summary>
public delegate void InterstitialCallback();
