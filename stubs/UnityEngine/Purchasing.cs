// Stand-in for Unity IAP (UnityEngine.Purchasing and UnityEngine.Purchasing.Security). The store initialises on the next
// frame with the products the game registered, each with a plausible US-dollar price by product type. Every purchase
// ends in OnPurchaseFailed (PaymentDeclined: unpaid), so nothing is granted. Only a test's own call,
// StoreStandIn.CompletePurchaseForTest, hands a purchase to ProcessPurchase, with a receipt that only the stand-in's
// validator accepts; CrossPlatformValidator rejects every other receipt.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }

    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }

    public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0, ExistingPurchasePending = 1, ProductUnavailable = 2, SignatureInvalid = 3,
        UserCancelled = 4, PaymentDeclined = 5, DuplicateTransaction = 6, Unknown = 7
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// Unity's IStoreController also has ConfirmPendingPurchase and FetchAdditionalProducts, which
    /// this stub lacks.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    /// <summary>
    /// Empty here; Unity's IExtensionProvider offers GetExtension&lt;T&gt; for store-specific
    /// extensions.
    /// </summary>
    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            // Every product is available to purchase; in Unity this depends on what the store
            // returns.
            this.definition = definition; this.metadata = metadata; availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(Product[] products) { this.products = products; }
        public Product[] all { get { return products; } }
        public Product WithID(string id) { return Array.Find(products, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored; in Unity they choose the store that purchases go through.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Exists(p => p.id == id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        internal static IStoreListener listener;
        internal static StandInStoreController controller;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = builder.products.ToArray();
            StandInRunner.NextFrame(() =>
            {
                if (definitions.Length == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var products = Array.ConvertAll(definitions, d => new Product(d, StandInStoreController.Price(d)));
                UnityPurchasing.listener = listener;
                controller = new StandInStoreController(new ProductCollection(products));
                Debug.Log("UnityPurchasing (stand-in): initialised with " + products.Length + " products");
                listener.OnInitialized(controller, new StandInExtensions());
            });
        }
    }

    internal class StandInExtensions : IExtensionProvider { }

    internal class StandInStoreController : IStoreController
    {
        public ProductCollection products { get; private set; }

        public StandInStoreController(ProductCollection products) { this.products = products; }

        internal static ProductMetadata Price(ProductDefinition d)
        {
            decimal price = d.type == ProductType.Consumable ? 0.99m : d.type == ProductType.NonConsumable ? 2.99m : 4.99m;
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), "USD", price);
        }

        public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

        public void InitiatePurchase(Product product)
        {
            var listener = UnityPurchasing.listener;
            Debug.Log("UnityPurchasing (stand-in): purchase of " + (product != null ? product.definition.id : "unknown product") + " declined (unpaid)");
            StandInRunner.NextFrame(() => listener.OnPurchaseFailed(product,
                product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
        }
    }

    // Stand-in only: lets a test's own call complete a purchase.
    public static class StoreStandIn
    {
        static int transactions;

        public static PurchaseProcessingResult CompletePurchaseForTest(string productId)
        {
            if (UnityPurchasing.controller == null) throw new InvalidOperationException("store not initialised");
            var product = UnityPurchasing.controller.products.WithID(productId);
            if (product == null) throw new ArgumentException("unknown product " + productId);
            product.transactionID = "standin-" + (++transactions);
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
            Security.CrossPlatformValidator.Issued[product.receipt] = product;
            // A Pending result is neither kept nor delivered again; Unity hands pending purchases
            // to ProcessPurchase again after the next initialisation.
            return UnityPurchasing.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    internal class StandInReceipt : IPurchaseReceipt
    {
        public string transactionID { get; set; }
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
    }

    // The stand-in holds no store keys.
    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }

    // Accepts only receipts issued by StoreStandIn.CompletePurchaseForTest in this process.
    public class CrossPlatformValidator
    {
        internal static readonly Dictionary<string, Product> Issued = new Dictionary<string, Product>();

        /// <summary>
        /// The keys and bundle id are ignored; Unity's validator uses the keys to check the store
        /// signatures and throws when the receipt's bundle id differs.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Product p;
            if (unityIAPReceipt == null || !Issued.TryGetValue(unityIAPReceipt, out p)) throw new IAPSecurityException("receipt not issued by this store");
            return new IPurchaseReceipt[] { new StandInReceipt { transactionID = p.transactionID, productID = p.definition.id, purchaseDate = DateTime.UtcNow } };
        }
    }
}
