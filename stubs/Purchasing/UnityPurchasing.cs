// Stand-in for Unity IAP (billing). It answers unpaid: initialising gives the catalog's products;
// a purchase fails unless a test's own call set PayNextPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Builds products into a ConfigurationBuilder; Initialize hands them to the listener through a
    /// controller, whose purchases also report back to that listener.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : Dictionary<string, string>
    {
        public void Add(string id, params string[] stores) { foreach (var s in stores) this[s] = id; }
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public string price;
        public List<StoreID> storeIDs = new List<StoreID>();
        public ICollection<StoreID> allStoreIDs { get { return storeIDs; } }
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allValidProducts { get { return products.Where(p => !string.IsNullOrEmpty(p.id)).ToList(); } }

        /// <summary>Reads the game's catalog, Resources/IAPProductCatalog.json.</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            return string.IsNullOrEmpty(asset.text) ? new ProductCatalog() : JsonUtility.FromJson<ProductCatalog>(asset.text);
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    [Serializable]
    public class UnifiedReceipt
    {
        public string Payload;
        public string Store;
        public string TransactionID;
    }

    [Serializable]
    public class UnityChannelPurchaseReceipt
    {
        public string json;
        public string signature;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        internal ProductCatalog catalog;

        /// <summary>
        /// Any modules passed are ignored here, unlike Unity IAP, which configures its stores from
        /// them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the GooglePlay entry of the store IDs is read here, whereas Unity IAP takes the
            // entry for the store in use; with none, the product id serves.
            string storeId = storeIDs != null && storeIDs.TryGetValue("GooglePlay", out var s) ? s : id;
            var item = ProductCatalog.LoadDefaultCatalog().products.FirstOrDefault(p => p.id == id);
            // The price string comes from the catalog's price field, while Unity IAP fills it from
            // the store when initialising.
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type },
                metadata = new ProductMetadata { localizedPriceString = item != null ? item.price : "" },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call: the next purchase is paid.</summary>
        public static bool PayNextPurchase;

        static UnityPurchasing() { Host.OnReset += () => PayNextPurchase = false; }

        class Controller : IStoreController, IExtensionProvider
        {
            public ProductCollection products { get; } = new ProductCollection();
            public IStoreListener listener;

            public void InitiatePurchase(Product product)
            {
                bool paid = PayNextPurchase;
                PayNextPurchase = false;
                Host.Later(() =>
                {
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    var signed = GSBackend.IssueReceipt(product.definition.storeSpecificId);
                    var payload = new UnityChannelPurchaseReceipt { json = signed.SignedData, signature = signed.Signature };
                    product.receipt = JsonUtility.ToJson(new UnifiedReceipt { Store = "GooglePlay", TransactionID = Guid.NewGuid().ToString(), Payload = JsonUtility.ToJson(payload) });
                    // The result ProcessPurchase returns is ignored here, unlike Unity IAP, which
                    // keeps a Pending purchase open until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller { listener = listener };
            controller.products.all.AddRange(builder.products);
            Host.Later(() =>
            {
                if (controller.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(controller, controller);
            });
        }
    }
}
