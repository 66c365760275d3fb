using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Connects to the store at start and sells the one non-consumable product, which removes ads.
/// A purchase that succeeds, or a restore that finds the product owned, removes the ads.
/// </summary>
public class Purchasor : MonoBehaviour
{
    public const string PRODUCT_REMOVE_ADS = "remove_ads";

    private bool initialized;

    void Start()
    {
        Store.Initialize(success => initialized = success);
    }

    public bool IsInitialized()
    {
        return initialized;
    }

    public void BuyNonConsumable()
    {
        Store.Purchase(PRODUCT_REMOVE_ADS, OnPurchased);
    }

    public void RefreshToRestoreIAP()
    {
        Store.RestorePurchases(OnPurchased);
    }

    private void OnPurchased(string productId, bool success)
    {
        if (success && productId == PRODUCT_REMOVE_ADS)
        {
            FindObjectOfType<GameManager>().RemoveAds();
        }
    }
}
