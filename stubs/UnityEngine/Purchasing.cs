// Billing stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached. Initialize hands
// the listener a store holding the builder's products; a purchase is declined unless a test's own
// call sets ApprovePurchases. Apple's restore answers true with nothing to restore.
using System;
using System.Collections.Generic;
using System.Linq;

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
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        /// <summary>
        /// This is always true here, whereas in Unity it reflects what the store reports for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>False unless a test sets it: the store then approves every purchase.</summary>
        public static bool ApprovePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            Host.Post(() => listener.OnInitialized(store, store));
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        internal Store(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (UnityPurchasing.ApprovePurchases)
            {
                // The value that ProcessPurchase returns is dropped here, so Pending has no
                // effect. In Unity, a Pending result keeps the transaction open until it is
                // confirmed.
                Host.Post(() => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }
            else
            {
                Host.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Host.Post(() => callback(true));
        }
    }
}
