// Plain stand-ins for Unity Analytics (events are kept) and Unity IAP (UnityEngine.Purchasing):
// initializing answers with the products the builder added, and every purchase fails: unpaid. Only a
// test may complete a purchase, by calling the listener's ProcessPurchase itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        /// <summary>The events sent, in order.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        static Analytics() { Engine.resetting += events.Clear; }

        /// <summary>
        /// Unity Analytics sends the event to its service and can answer with a result other than
        /// Ok; this stub only records the name and data and always returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0 }
    public enum PurchaseProcessingResult { Complete = 0 }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined = 5 }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) _ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Unity IAP takes the id given for the store the app runs on; this stub always takes
            // the GooglePlay one, or else the product id, whatever the platform.
            string storeId = storeIDs?.FirstOrDefault(p => p.Key == GooglePlay.Name).Value ?? id;
            products.Add(new ProductDefinition { id = id, storeSpecificId = storeId });
            return this;
        }
    }

    /// <summary>The store: it knows the products but takes no payment here.</summary>
    internal class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener _listener;
        public ProductCollection products { get; } = new ProductCollection();

        public LocalStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            _listener = listener;
            foreach (ProductDefinition d in builder.products)
                products.list.Add(new Product
                {
                    definition = d,
                    availableToPurchase = true,
                    metadata = new ProductMetadata { localizedPriceString = "-", localizedTitle = d.id, localizedDescription = "" }
                });
        }

        public void InitiatePurchase(Product product)
        {
            UnityPurchasing.purchasesAsked.Add(product.definition.id);
            // Unity IAP reports the outcome later, after the store answers; here OnPurchaseFailed
            // runs before InitiatePurchase returns.
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

        /// <summary>
        /// Unity's Apple extension asks the App Store and may report success; here the callback
        /// gets false at once.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(false); }
    }

    public static class UnityPurchasing
    {
        /// <summary>The product ids whose purchase was asked, in order.</summary>
        public static readonly List<string> purchasesAsked = new List<string>();

        /// <summary>The engine's part: the store that the last initialization gave.</summary>
        public static IStoreController store { get; private set; }

        static UnityPurchasing() { Engine.resetting += () => { purchasesAsked.Clear(); store = null; }; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var local = new LocalStore(listener, builder);
            store = local;
            // Unity IAP initializes asynchronously and may call OnInitializeFailed; here
            // OnInitialized always runs before Initialize returns.
            listener.OnInitialized(local, local);
        }
    }
}
