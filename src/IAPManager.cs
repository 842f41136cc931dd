/*
 * Connects the shop to Unity IAP: Start registers one non-consumable product and five consumable
 * coin packs whose IDs are CoinPackId with 1 to 5 appended, and OnInitialized stores the store
 * controller and caches each product's localized price as text and as a float. Purchases go out
 * through BuyProduct and come back in ProcessPurchase, which hands them to ShopController.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;
    private const string NoadsId = "com.puzzlestudio.numberspuzzle248.noads";
    private const string CoinPackId = "com.puzzlestudio.numberspuzzle248.coinpack";

    /// <summary>
    /// Filled in OnInitialized; they keep their defaults until the store has initialised.
    /// </summary>
    public string NoadsPrice, CoinGroup1Price, CoinGroup2Price, CoinGroup3Price, CoinGroup4Price, CoinGroup5Price;
    public float CoinGroup1Pricefloat, CoinGroup2Pricefloat, CoinGroup3Pricefloat, CoinGroup4Pricefloat, CoinGroup5Pricefloat;

    private IStoreController controller;
    private IExtensionProvider extensions;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(NoadsId, ProductType.NonConsumable);
        for (int i = 1; i <= 5; i++)
        {
            // Pack IDs are CoinPackId plus the pack number, the form ProcessPurchase parses back.
            builder.AddProduct(CoinPackId + i, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        NoadsPrice = Price(NoadsId);
        CoinGroup1Price = Price(CoinPackId + 1);
        CoinGroup2Price = Price(CoinPackId + 2);
        CoinGroup3Price = Price(CoinPackId + 3);
        CoinGroup4Price = Price(CoinPackId + 4);
        CoinGroup5Price = Price(CoinPackId + 5);
        CoinGroup1Pricefloat = PriceFloat(CoinPackId + 1);
        CoinGroup2Pricefloat = PriceFloat(CoinPackId + 2);
        CoinGroup3Pricefloat = PriceFloat(CoinPackId + 3);
        CoinGroup4Pricefloat = PriceFloat(CoinPackId + 4);
        CoinGroup5Pricefloat = PriceFloat(CoinPackId + 5);
    }

    string Price(string id)
    {
        return controller.products.WithID(id).metadata.localizedPriceString;
    }

    float PriceFloat(string id)
    {
        return (float) controller.products.WithID(id).metadata.localizedPrice;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP initialization failed: " + error);
    }

    public void BuyCoin(int coinGroup)
    {
        BuyProduct(CoinPackId + coinGroup);
    }

    public void RemoveAds()
    {
        BuyProduct(NoadsId);
    }

    void BuyProduct(string id)
    {
        // Uses the controller stored by OnInitialized, so it only works after initialisation has
        // succeeded.
        controller.InitiatePurchase(controller.products.WithID(id));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var id = args.purchasedProduct.definition.id;
        if (id == NoadsId)
        {
            ShopController.instance.RemoveAdsSuccess();
        }
        else if (id.StartsWith(CoinPackId))
        {
            // The pack number is the text after CoinPackId: an ID ending in 3 yields 3 for
            // BuyCoinUISucces.
            ShopController.instance.BuyCoinUISucces(int.Parse(id.Substring(CoinPackId.Length)));
        }

        // Complete tells the store the purchase is handled, including for an ID that matches
        // neither product.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + reason);
    }

    public void RestorePurchases()
    {
        // Restoring goes through the Apple store extension; its result is only logged.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            Debug.Log("RestorePurchases result: " + result);
        });
    }
}
