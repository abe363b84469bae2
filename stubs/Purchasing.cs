/*
 * Stand-in for the store's purchasing SDK (UnityEngine.Purchasing). It answers unpaid: initializing
 * succeeds with the products asked for, every purchase fails through the listener's
 * OnPurchaseFailed, and a restore completes with nothing restored. Nothing makes it paid.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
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
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            UnpaidStore store = new UnpaidStore { listener = listener, products = builder.products };
            // OnInitialized runs synchronously inside Initialize here, unlike Unity IAP, which
            // reports initialization later.
            listener.OnInitialized(store, store);
        }
    }

    internal class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal IStoreListener listener;
        internal List<ProductDefinition> products;

        public void InitiatePurchase(string productId)
        {
            ProductDefinition definition = products.Find(product => product.id == productId);
            PurchaseFailureReason reason = definition == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
            // The failure is reported synchronously, before InitiatePurchase returns.
            listener.OnPurchaseFailed(new Product { definition = definition ?? new ProductDefinition { id = productId } }, reason);
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // The callback runs at once and ProcessPurchase is never called, unlike a real
            // restore, which redelivers owned purchases first.
            callback(true);
        }
    }
}
