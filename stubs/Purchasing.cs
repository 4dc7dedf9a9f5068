// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security): a store that knows the products the game adds
// but no prices, and that answers every purchase unpaid (payment declined). Only a test's own call,
// StoreStandIn.ApproveNextPurchaseForTest(), lets the next purchase through to ProcessPurchase. Answers come on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseFailureReason { UserCancelled = 4, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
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

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    // No store is reached, so no price, currency or title is known.
    public class ProductMetadata
    {
        public string localizedPriceString { get { return string.Empty; } }
        public decimal localizedPrice { get { return 0m; } }
        public string isoCurrencyCode { get { return string.Empty; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal ProductCollection(List<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
                products.Add(new Product(definition));
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener, new ProductCollection(builder.definitions));
            var ids = new List<string>();
            foreach (ProductDefinition definition in builder.definitions)
                ids.Add(definition.id);
            SdkFrames.Later(() =>
            {
                SdkFrames.Say("store: initialized with " + ids.Count + " products (" + string.Join(", ", ids) + "), no prices known");
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>The store behind UnityPurchasing.Initialize: every purchase is declined unless a test approved it.</summary>
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static bool approveNext;
        private static int transactions;
        private readonly IStoreListener listener;

        static StoreStandIn()
        {
            Engine.OnReset += () => approveNext = false;
        }

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>
        /// For tests only (nothing in the game or the host calls it): the next InitiatePurchase succeeds and reaches
        /// ProcessPurchase. A fresh engine (Engine.Reset, i.e. a new Session) forgets it, so call it after the Session starts.
        /// </summary>
        public static void ApproveNextPurchaseForTest()
        {
            approveNext = true;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            bool approved = approveNext;
            approveNext = false;
            SdkFrames.Later(() =>
            {
                if (!approved)
                {
                    SdkFrames.Say("store: purchase of " + product.definition.id + " declined (unpaid)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                transactions++;
                product.transactionID = "test-transaction-" + transactions;
                SdkFrames.Say("store: purchase of " + product.definition.id + " approved by the test (" + product.transactionID + ")");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        // No purchase was ever paid here, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            SdkFrames.Say("store: restore transactions: nothing to restore");
            SdkFrames.Later(() => callback(true));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Nothing in the game uses receipt validation; this type only makes the namespace the game imports exist.
    public class IAPSecurityException : Exception { }
}
