/*
 * Logs show and hide requests and reports Show as successful without displaying anything.
 */
using UnityEngine;

public class NullNativeCampaignService : NativeCampaignService {
  public override bool Show(string location, RectTransform videoRect, Camera guiCamera) {
    Debug.Log("Showing native campaign: " + location);
    return true;
  }

  public override void Hide() {
    Debug.Log("Hiding native campaign");
  }
}
