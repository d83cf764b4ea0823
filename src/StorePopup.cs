/*
 * Drives the store popup. The static Open records where the store was entered from and asks the
 * popup manager to show the store; that entry location is then attached to the store events and to
 * rewarded-video info. Each purchase button plays a sound, reports the click, asks the purchase
 * service to start a purchase and raises OnStoreItemClicked; this class grants no coins for
 * purchases. When enabled, the popup refreshes the no-ads button, price labels, coin count and
 * rewarded-video button, and service events keep these current while the instance lives. The
 * rewarded-video button shows an ad and adds the configured coin reward only when the ad reports
 * success.
 */
using Normerix;
using UnityEngine;
using UnityEngine.UI;

public class StorePopup : MonoBehaviour
{
    /// <summary>
    /// Static, so that the static Open can set it without an instance; it keeps the last value
    /// passed to Open.
    /// </summary>
    private static StoreEntryLocation smStoreEntryLocation;

    public static event System.Action<StoreEntryLocation> OnStoreEntered;
    public static event System.Action<string, StoreEntryLocation> OnStoreItemClicked;
    
    /// <summary>
    /// Location string sent in every click report and in every rewarded-video info from this popup.
    /// </summary>
    private const string LOCATION = "store";

    [SerializeField]
    private Button mNoAdsButton;

    [SerializeField]
    private Text mHundredCoinsPriceText;

    [SerializeField]
    private Text mFourHundredCoinsPriceText;

    [SerializeField]
    private Text mTwoThousandConsPriceText;

    [SerializeField]
    private Text mNoAdsPriceText;

    [SerializeField]
    private Text mCoinsText;

    [SerializeField]
    private Button mRvButton;

    /// <summary>
    /// The location is stored before the popup is opened, so notifications raised when the popup is
    /// enabled carry this location.
    /// </summary>
    public static void Open(StoreEntryLocation storeEntryLocation)
    {
        smStoreEntryLocation = storeEntryLocation;
        PopupManager.Instance.OpenPopup(Popup.Store);
    }

    public void OnCloseButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "closeButton" });
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        Close();
    }
    
    /// <summary>
    /// The coin and no-ads buttons all follow one order: sound, click report, purchase request,
    /// then the store-item event with the item name. The purchase result arrives later through
    /// OnPurchaseComplete.
    /// </summary>
    public void OnHundredCoinsClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "hundredCoins" });
        IapService.Instance.InitiatePurchase(IapItem.HundredCoins);
        NotifyStoreItemClicked("HundredCoins");
    }

    public void OnFourHundredCoinsClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "fourHundredCoins" });
        IapService.Instance.InitiatePurchase(IapItem.FourHundredCoins);
        NotifyStoreItemClicked("FourHundredCoins");
    }

    public void OnTwoThousandCoinsClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "twoThousandCoins" });
        IapService.Instance.InitiatePurchase(IapItem.TwoThousandCoins);
        NotifyStoreItemClicked("TwoThousandCoins");
    }

    public void OnNoAdsClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "noAds" });
        IapService.Instance.InitiatePurchase(IapItem.NoAds);
        NotifyStoreItemClicked("NoAds");
    }

    public void OnRvButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = LOCATION, buttonName = "rvButton" });
        // The click is reported even when no rewarded video is available; in that case nothing
        // else happens.
        if (!RvService.Instance.IsRvAvailable())
        {
            return;
        }
        // The reward is read from the coin config twice, once for the info sent with the ad and
        // once when crediting, each time at the moment of that read.
        RvService.Instance.ShowRv(
            CreateRvInfo(CoinConfig.Instance.GetCoinsRewardedFromRv()), 
            isSuccess =>
            {
                // Coins are added only when the callback reports true; a false result grants
                // nothing.
                if (isSuccess)
                {
                    CoinManager.Instance.TotalCoins += CoinConfig.Instance.GetCoinsRewardedFromRv();
                }
            });
    }

    /// <summary>
    /// Handlers are added here once per instance and removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        IapService.OnPurchaseComplete += OnPurchaseComplete;
        // The coin event belongs to the CoinManager instance, while the other three are static
        // events on the service classes.
        CoinManager.Instance.OnTotalCoinsChanged += OnTotalCoinsChanged;
        RvService.OnRemainingRvCountChanged += OnRemainingRvCountChanged;
        RvService.OnRvAvailabilityChanged += OnRvAvailabilityChanged;
    }

    private void OnDestroy()
    {
        IapService.OnPurchaseComplete -= OnPurchaseComplete;
        CoinManager.Instance.OnTotalCoinsChanged -= OnTotalCoinsChanged;
        RvService.OnRemainingRvCountChanged -= OnRemainingRvCountChanged;
        RvService.OnRvAvailabilityChanged -= OnRvAvailabilityChanged;
    }

    private void Close()
    {
        PopupManager.Instance.ClosePopup();
    }

    private void OnPurchaseComplete(IapItem item)
    {
        // Any completed purchase rechecks the no-ads state, whatever the item.
        UpdateNoAds();
    }

    private void OnRemainingRvCountChanged()
    {
        UpdateRvButton();
    }
    
    private void OnTotalCoinsChanged(int totalCoins)
    {
        UpdateCoinsText();
    }

    private void OnRvAvailabilityChanged()
    {
        UpdateRvButton();
    }
    
    private void OnEnable()
    {
        // Each enable counts as a store entry and sends a rewarded-video impression with zero
        // currency collected.
        NotifyStoreEntered();
        UpdateNoAds();
        UpdatePriceTexts();
        UpdateCoinsText();
        UpdateRvButton();
        RvService.NotifyRvImpression(CreateRvInfo(0));
    }

    private void UpdateCoinsText()
    {
        mCoinsText.text = CoinManager.Instance.TotalCoins.ToString();
    }

    private void NotifyStoreEntered()
    {
        if (OnStoreEntered != null)
        {
            OnStoreEntered(smStoreEntryLocation);
        }
    }
    
    private void NotifyStoreItemClicked(string itemName)
    {
        if (OnStoreItemClicked != null)
        {
            OnStoreItemClicked(itemName, smStoreEntryLocation);
        }
    }
    
    private void UpdateNoAds()
    {
        // The no-ads button stays clickable only while the purchase service reports that ads are
        // not disabled.
        mNoAdsButton.interactable = !IapService.Instance.AreAdsDisabled();
    }

    private void UpdatePriceTexts()
    {
        mHundredCoinsPriceText.text = GetPriceText(IapItem.HundredCoins);
        mFourHundredCoinsPriceText.text = GetPriceText(IapItem.FourHundredCoins);
        mTwoThousandConsPriceText.text = GetPriceText(IapItem.TwoThousandCoins);
        mNoAdsPriceText.text = GetPriceText(IapItem.NoAds);
    }

    private string GetPriceText(IapItem item)
    {
        // A null price from the service shows the literal text Unavailable instead.
        return IapService.Instance.GetItemPrice(item) ?? "Unavailable";
    }
    
    private void UpdateRvButton()
    {
        mRvButton.interactable = RvService.Instance.IsRvAvailable();
    }

    private RvInfo CreateRvInfo(int currencyCollected)
    {
        // The origin is derived from the stored entry location, and isRvAvailable is read at the
        // time of the call.
        return
            new RvInfo
            {
                location = LOCATION,
                origin = ShopUtils.GetShopEntryTypeString(smStoreEntryLocation),
                type = "coins",
                isRvAvailable = RvService.Instance.IsRvAvailable(),
                hardCurrencyCollected = currencyCollected
            };
    }
}
