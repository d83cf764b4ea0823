/*
 * Bridges rewarded videos to the PSDK rewarded ads service. The callback is stored when an ad is
 * requested and is fired once: right away if the show fails, or later when the close event
 * arrives.
 */
using TabTale.Plugins.PSDK;

internal class PsdkRvService : RvService
{
    private RvCallback mCallback;

    public PsdkRvService()
    {
        PsdkEventSystem.Instance.onRewardedAdDidClosedWithResultEvent += OnRewardedAdClosedWithResult;
    }

    protected override bool IsRvAvailableImpl()
    {
        return PSDKMgr.Instance.GetRewardedAdsService().IsAdReady();
    }

    protected override void ShowRvImpl(RvCallback callback)
    {
        mCallback = callback;

        bool isShown = PSDKMgr.Instance.GetRewardedAdsService().ShowAd();
        if (!isShown)
        {
            NotifyRvStatus(false);
        }
    }

    private void NotifyRvStatus(bool isSuccess)
    {
        if (mCallback != null)
        {
            mCallback(isSuccess);
        }
        // Cleared after firing so that a later close event cannot call the same callback again.
        mCallback = null;
    }

    private void OnRewardedAdClosedWithResult(bool isSuccess)
    {
        NotifyRvStatus(isSuccess);
    }
}
