/*
 * Holds the native campaign service for the whole process. It is NullNativeCampaignService until
 * SetServiceImplementation replaces it, and callers Show at a location within a RectTransform,
 * then Hide.
 */
using UnityEngine;

public abstract class NativeCampaignService {
  private static NativeCampaignService mService = new NullNativeCampaignService();

  public static NativeCampaignService Instance {
    get {
      return mService;
    }
  }

  public abstract bool Show(string location, RectTransform videoRect, Camera guiCamera);
  public abstract void Hide();

  public static void SetServiceImplementation(NativeCampaignService service) {
    NativeCampaignService.mService = service;
  }
}
