using System;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Bridges Unity IAP with GameSparks: store purchases are sent to GameSparks for validation, and a
/// single callback reports the result.
/// </summary>
public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    /// <summary>
    /// A purchasable pack as GameSparks lists it, with the Google Play product id, its tag and the
    /// coin and cartridge amounts read from its currency costs.
    /// </summary>
    public struct VirtualGood
    {
        public VirtualGood(string productId, string tag, int coin, int cartridge)
        {
            ProductId = productId;
            Tag = tag;
            Coin = coin;
            Cartridge = cartridge;
        }

        public string ProductId { get; private set; }
        public string Tag { get; private set; }
        public int Coin { get; private set; }
        public int Cartridge { get; private set; }
    }

    private bool hasInitialized; // if game is initialize

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private VirtualGood[] allVirtualGoods;

    public VirtualGood[]    TapePacks   { get; private set; }
    public VirtualGood[]    PromoPacks  { get; private set; }

    public System.Action<bool> onInAppPuchased; // send success or fail in In-App Purchases

    public static void Init()
    {
        // InitIAP returns early on every call after the first, so calling Init again does nothing.
        Instance.InitIAP(); // init the purchase
    }

    public static void Purchase(string productId)
    {
        // Nothing is returned here, and the outcome arrives later through onInAppPuchased.
        Instance.BuyProductID(productId); // Buy the consumable product using its general identifier. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
    }

    void InitIAP()
    {
        // if game is already initialize
        if (hasInitialized)
        {
            // The flag is set before the store reports back, so a failed initialization cannot be
            // retried through Init.
            return;
        }

        // mark the game has been initialized
        hasInitialized = true;

        // Refresh virtual goods for having the sync on products entity between GameSparks and UnityIAP
        RefreshVirtualGoodsRequest();

        // if game is not initialize yet
        if (m_StoreController == null)
        {
            // Initialize purchasing
            InitializePurchasing();
        }
    }

    private void InitializePurchasing()
    {
        // if is initialized break and dont do this code
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Products come from the default catalog, not from GameSparks, so a product id has to
        // exist in both places for a pack to be bought.
        var catalog = ProductCatalog.LoadDefaultCatalog();

        foreach (ProductCatalogItem item in catalog.allValidProducts)
        {
            // Products that have store-specific ids are registered under those ids, and the rest
            // under their general id only.
            if (item.allStoreIDs.Count > 0)
            {
                IDs ids = new IDs();

                foreach (StoreID storeId in item.allStoreIDs)
                {
                    ids.Add(storeId.id, storeId.store);
                }

                builder.AddProduct(item.id, item.type, ids);
            }
            else
            {
                builder.AddProduct(item.id, item.type);
            }
        }

        // Initialization is asynchronous, and until OnInitialized runs, IsInitialized stays false
        // and purchases show a warning.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so checking both guards against use
        // before that callback.
        return (m_StoreController != null) && (m_StoreExtensionProvider != null);
    }

    private void RefreshVirtualGoodsRequest()
    {
        // The reply is asynchronous, so TapePacks and PromoPacks stay null until it succeeds, and
        // on error they are never set.
        new ListVirtualGoodsRequest().Send(response =>
        {
            if (!response.HasErrors)
            {
                // Missing fields turn into an empty product id or tag and zero amounts, never an
                // exception. Only Google Play ids are read.
                allVirtualGoods = response.BaseData.GetGSDataList("virtualGoods").Select(x => new VirtualGood(Convert.ToString(x.BaseData.ContainsKey("googlePlayProductId") ? x.BaseData["googlePlayProductId"] : string.Empty),
                                                                                     Convert.ToString(x.BaseData.ContainsKey("tags") ? x.BaseData["tags"] : string.Empty),
                                                                                     Convert.ToInt32(x.GetGSData("currencyCosts").BaseData.ContainsKey("COIN") ? x.GetGSData("currencyCosts").BaseData["COIN"] : 0),
                                                                                     Convert.ToInt32(x.GetGSData("currencyCosts").BaseData.ContainsKey("CARTRIDGE") ? x.GetGSData("currencyCosts").BaseData["CARTRIDGE"] : 0))).ToArray();

                // Tags are compared exactly, so a good carrying several tags in one string matches
                // neither list.
                TapePacks   = allVirtualGoods.Where(x => x.Tag.Equals("tapepack")).ToArray();
                PromoPacks  = allVirtualGoods.Where(x => x.Tag.Equals("promopack")).ToArray();
            }
            else
            {
                Debug.Log(response.JSONString);
            }
        });
    }

    /// <summary>
    /// BuyProductID
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized()) // If Purchasing has been initialized ...
        {
            Product product = m_StoreController.products.WithID(productId); // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.

            if (product != null && product.availableToPurchase) // If the look up found a product for this device's store and that product is ready to be sold ...
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product); // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
            }
            else
            {
                Modals.ShowWarningPopup("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", null);
            }
        }
        else
        {
            Modals.ShowWarningPopup("BuyProductID FAIL. Not initialized.", null);
        }
    }

    public string GetLocalizedPrice(string productId)
    {
        if (!IsInitialized())
        {
            Modals.ShowWarningPopup("IAP Not initialized.", null);

            // "-" is shown in place of a price whenever the store or the product is unavailable.
            return "-";
        }

        Product product = m_StoreController.products.WithID(productId); // If Purchasing has been initialized look up the Product reference with the general product identifier and the Purchasing system's products collection

        if (product == null) // If the look up found no product for this device's store
        {
            Modals.ShowWarningPopup("FAIL. Product not found", null);

            return "-";
        }

        return product.metadata.localizedPriceString;
    }

    #region Unity IAP event listener

    // Store listener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Store controller and extensions for purchasing
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Any other failure reason only gets the log line above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Modals.ShowWarningPopup("Is your App correctly uploaded on the relevant publisher console?", null);
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Modals.ShowWarningPopup("Billing disabled!", null);
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Modals.ShowWarningPopup("No products available for purchase!", null);
                break;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
    // The receipt is read as a Unity unified receipt, and its Payload holds the store JSON with
    // the signature and signed data that GameSparks checks.
    var googleReceipt = JsonUtility.FromJson<UnifiedReceipt>(args.purchasedProduct.receipt);

        if (googleReceipt != null && !string.IsNullOrEmpty(googleReceipt.Payload)) // Purchase validation
        {
            Debug.Log(string.Format("ProcessPurchase: PASS -> START GAMESPARKS VALIDATION. Product: '{0}'", args.purchasedProduct.definition.id));

            var purchaseData = JsonUtility.FromJson<UnityChannelPurchaseReceipt>(googleReceipt.Payload);

            // Currency is granted on the server. This request validates the Google Play signature
            // and awards the good.
            new GooglePlayBuyGoodsRequest().SetSignature(purchaseData.signature).SetSignedData(purchaseData.json).Send((response) => { PurchaseValidated(response); });
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // The purchase is reported as Complete at once, without waiting for GameSparks validation
        // or checking whether the receipt was recognized.
        return PurchaseProcessingResult.Complete;
    }

    private void PurchaseValidated(BuyVirtualGoodResponse response)
    {
        if (response.HasErrors)
        {
            Debug.Log(response.JSONString);

            if (onInAppPuchased != null)
            {
                onInAppPuchased(false);
            }

            return;
        }

        // After a successful validation the local balances are refreshed from the server before
        // listeners are told.
        Singleton<CurrencyManager>.Instance.UpdateCurrency();
        if (onInAppPuchased != null)
        {
            onInAppPuchased(true);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Listeners are not told here, so a store-side failure never raises
        // onInAppPuchased(false).
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    #endregion
}
