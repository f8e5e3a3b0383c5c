// Stands in for Unity IAP (UnityEngine.Purchasing): a billing service with no store behind it.
// Initialize answers the listener with the configured products; every purchase ends in
// OnPurchaseFailed(PaymentDeclined), unless a test called StoreStandIn.ApproveNextPurchaseForTest.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    /// <summary>
    /// Only two of Unity IAP's failure reasons exist here; that enum also names others, such as
    /// PurchasingUnavailable and DuplicateTransaction.
    /// </summary>
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

    /// <summary>
    /// Unity IAP also has Pending, which keeps a purchase open until ConfirmPendingPurchase; here
    /// the result that ProcessPurchase returns is not read.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    /// <summary>
    /// This enum is empty here, so no failure reason can be given, and Initialize below never calls
    /// OnInitializeFailed.
    /// </summary>
    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// These are fixed values, whereas Unity IAP fills a product's metadata from the store.
        /// </summary>
        public string localizedPriceString { get; } = "--";
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; } = "";
        public string localizedDescription { get; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; } = true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] all) { this.all = all; }

        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener, builder.products.ConvertAll(d => new Product(d)).ToArray());
            StoreStandIn.Later(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store behind the stand-in. Purchases are declined; only a test may approve one.</summary>
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool approveNext;
        static int transactions;
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StoreStandIn(IStoreListener listener, Product[] all)
        {
            this.listener = listener;
            products = new ProductCollection(all);
        }

        /// <summary>Test hook: the next purchase is paid, gets a receipt the validator accepts and goes to ProcessPurchase.</summary>
        public static void ApproveNextPurchaseForTest() { approveNext = true; }

        public void InitiatePurchase(Product product)
        {
            bool paid = approveNext;
            approveNext = false;
            Later(() =>
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "test." + ++transactions;
                product.receipt = CrossPlatformValidator.IssueTestReceipt(product);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default; }

        /// <summary>
        /// This always reports failure one frame later, whereas Unity IAP on Apple stores reports
        /// the outcome of the restore.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { Later(() => callback(false)); }

        /// <summary>Runs the action once, after the Update of the next frame, as a store answers later.</summary>
        internal static void Later(Action action)
        {
            Action once = null;
            once = () => { Engine.AfterUpdate -= once; action(); };
            Engine.AfterUpdate += once;
        }
    }
}
