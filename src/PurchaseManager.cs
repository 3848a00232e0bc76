using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Registers the shop's products with the store and hands each processed purchase to the menu
/// through OnPurchaseConsumable or OnPurchaseNonConsumable.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    // Set in the scene: "no_more_ads" is the non-consumable that the menu checks.
    public string[] consumables;
    public string[] nonConsumables;

    private static IStoreController storeController;

    public static event Action<PurchaseEventArgs> OnPurchaseConsumable;
    public static event Action<PurchaseEventArgs> OnPurchaseNonConsumable;

    void Awake()
    {
        ConfigurationBuilder builder = new ConfigurationBuilder();
        foreach (string id in consumables)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in nonConsumables)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller)
    {
        storeController = controller;
    }

    // The shop buttons call this with their product id.
    public void BuyProduct(string productId)
    {
        storeController.InitiatePurchase(productId);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.type == ProductType.Consumable)
        {
            OnPurchaseConsumable?.Invoke(args);
        }
        else
        {
            OnPurchaseNonConsumable?.Invoke(args);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
    }

    // True only when the store is initialized and holds a receipt for the product.
    public static bool CheckBuyState(string id)
    {
        if (storeController == null)
        {
            return false;
        }
        Product product = storeController.products.WithID(id);
        return product != null && product.hasReceipt;
    }
}
