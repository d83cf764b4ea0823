/*
 * Grants coins for completed in-app purchases. While this component exists, it listens to the
 * purchase service's completion event and adds a fixed amount to the shared coin total for each
 * coin item.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaseHandler : MonoBehaviour 
{
    private void Awake() 
    {
        IapService.OnPurchaseComplete += OnPurchaseComplete;    
    }

    private void OnDestroy()
    {
        IapService.OnPurchaseComplete -= OnPurchaseComplete;
    }

    private void OnPurchaseComplete(IapItem item)
    {
        // Items without a case, such as NoAds, add no coins here. The starter pack adds 500 coins.
        switch (item)
        {
            case IapItem.HundredCoins:
                CoinManager.Instance.TotalCoins += 100;
                break;
            case IapItem.FourHundredCoins:
                CoinManager.Instance.TotalCoins += 400;
                break;
            case IapItem.TwoThousandCoins:
                CoinManager.Instance.TotalCoins += 2000;
                break;
            case IapItem.StarterPack:
                CoinManager.Instance.TotalCoins += 500;
                break;
        }
    }
}
