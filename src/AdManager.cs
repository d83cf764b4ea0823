using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a bottom banner once the player has consented, and raises OnSuccessfullyRequestedAds after
/// the ads SDK finishes initializing.
/// </summary>
public class AdManager : Singleton<AdManager>
{
    [SerializeField]
    private string mAdsUnitId;

    private BannerView mBannerView;
    private float mLoopTimer = 0;
    private bool mIsInitialized;
    private bool mIsInitializing;

    public event Action OnSuccessfullyRequestedAds;

    private new void Awake()
    {
        base.Awake();

        var requestConfiguration = new RequestConfiguration.Builder()
            .SetTestDeviceIds(new List<string>() { "YOUR_TEST_DEVICE_ID" })
            .build();
        MobileAds.SetRequestConfiguration(requestConfiguration);
        mIsInitialized = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing starts until consent exists. Once initialization has started, this check stops
        // Update from calling Initialize again while the callback is pending.
        if (!ConsentManager.HasConsent() || mIsInitialized || mIsInitializing)
        {
            return;
        }

        mLoopTimer += Time.deltaTime;
        // After 3 seconds of consent InitializeAds runs once.
        if(mLoopTimer >= 3f)
        {
            mIsInitializing = true;
            InitializeAds();
        }
    }

    private void InitializeAds()
    {
        MobileAds.Initialize((InitializationStatus initStatus) =>
        {
            mIsInitialized = true;
            CreateAndLoadBannerView();
            if(OnSuccessfullyRequestedAds != null)
            {
                OnSuccessfullyRequestedAds();
            }
        });
    }

    private void CreateAndLoadBannerView()
    {
        // Destroying the previous banner keeps a second native banner from staying on screen.
        if(mBannerView != null)
        {
            mBannerView.Destroy();
        }

        mBannerView = new BannerView(mAdsUnitId, AdSize.Banner, AdPosition.Bottom);
        var adRequest = new AdRequest();

        mBannerView.LoadAd(adRequest);
    }
}
