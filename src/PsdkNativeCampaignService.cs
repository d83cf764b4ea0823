/*
 * Shows and hides a native campaign at a named location through the PSDK manager, and remembers
 * the location only after a successful show so that Hide knows what to close.
 */
using UnityEngine;

internal class PsdkNativeCampaignService : NativeCampaignService
{
    private string mLocation;

    public PsdkNativeCampaignService()
    {
    }

    public override bool Show(string location, RectTransform videoRect, Camera guiCamera) {
        bool result = false;

        if (TabTale.Plugins.PSDK.PSDKMgr.Instance != null && TabTale.Plugins.PSDK.PSDKMgr.Instance.GetNativeCampaign() != null) {
            TabTale.Plugins.PSDK.PsdkUtils.NativeLog("trying to show native campaign");
            result = TabTale.Plugins.PSDK.PSDKMgr.Instance.GetNativeCampaign().ShowLocation(location, videoRect, guiCamera);
            TabTale.Plugins.PSDK.PsdkUtils.NativeLog("show native campaign result: " + result);
        }

        // Only a confirmed show is remembered, so a failed or skipped show leaves any earlier
        // location in place.
        if (result) {
			mLocation = location;
        }

        return result;
	}

	public override void Hide() {
		if (mLocation == null) {
			return;
		}

        if (TabTale.Plugins.PSDK.PSDKMgr.Instance != null && TabTale.Plugins.PSDK.PSDKMgr.Instance.GetNativeCampaign() != null) {
            TabTale.Plugins.PSDK.PSDKMgr.Instance.GetNativeCampaign().HideLocation(mLocation);
        }

		// Cleared even when the manager or campaign is gone, so a second Hide returns early.
		mLocation = null;
	}
}
