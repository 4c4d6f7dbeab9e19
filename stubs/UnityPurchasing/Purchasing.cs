// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that answers every purchase as
// failed/unpaid; its products carry the prices of the catalogue below.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIns;

namespace UnityEngine.Purchasing
{
    /// <summary>The stand-in store's catalogue (not a Unity IAP type): the price of each product it sells, in US dollars.</summary>
    internal static class StandInCatalogue
    {
        internal static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>
        {
            { "lives_unlim_24", 1.99m },
            { "carrot005", 0.99m },
            { "carrot025", 3.99m },
            { "carrot050", 6.99m },
            { "no_ads", 2.99m },
        };
    }

    /// <summary>Stand-in for Unity IAP's product types.</summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    /// <summary>Stand-in for Unity IAP's answer to ProcessPurchase.</summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    /// <summary>Stand-in for Unity IAP's purchase failure reasons (the one this store gives).</summary>
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable
    }

    /// <summary>Stand-in for Unity IAP's initialisation failure reasons (this store never fails to start).</summary>
    public enum InitializationFailureReason
    {
    }

    /// <summary>Stand-in for Unity IAP's store listener (implemented by the game).</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>Stand-in for Unity IAP's store controller.</summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>Stand-in for Unity IAP's Apple store extension.</summary>
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>Stand-in for Unity IAP's access to store extensions.</summary>
    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    /// <summary>Stand-in for Unity IAP's standard module (the platform's store).</summary>
    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>Stand-in for Unity IAP's catalogue builder.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>Adds a product; its type would only matter to restoring, which finds nothing here.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition(id));
            return this;
        }
    }

    /// <summary>Stand-in for Unity IAP's product definition.</summary>
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    /// <summary>Stand-in for Unity IAP's store metadata of a product: its catalogue price (none if not listed).</summary>
    public class ProductMetadata
    {
        internal ProductMetadata(string id)
        {
            decimal price;
            if (StandInCatalogue.Prices.TryGetValue(id, out price))
            {
                localizedPrice = price;
                localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
                isoCurrencyCode = "USD";
            }
        }

        public string localizedPriceString { get; } = "";
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; } = "";
    }

    /// <summary>Stand-in for Unity IAP's product.</summary>
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase
        {
            get { return true; }
        }
    }

    /// <summary>Stand-in for Unity IAP's product list.</summary>
    public class ProductCollection
    {
        private readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products)
        {
            m_Products = products;
        }

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            return m_Products.Find(p => p.definition.id == id);
        }
    }

    /// <summary>Stand-in for Unity IAP's purchase event.</summary>
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    /// <summary>Stand-in for Unity IAP's entry point.</summary>
    public static class UnityPurchasing
    {
        /// <summary>Sets up the store with the builder's products; the listener hears OnInitialized on a later frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.m_Products.ConvertAll(d => new Product(d)));
            Later.Run(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>
    /// Stand-in store (not a Unity IAP type): there is no billing here, so every purchase ends in
    /// OnPurchaseFailed on a later frame and restoring finds nothing. Only a test's own call to
    /// PayNextPurchase makes the next purchase succeed (through the listener's ProcessPurchase).
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static bool s_PayNext;
        private readonly IStoreListener m_Listener;
        private readonly ProductCollection m_Products;

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            m_Listener = listener;
            m_Products = new ProductCollection(products);
        }

        public ProductCollection products
        {
            get { return m_Products; }
        }

        /// <summary>Test hook: the next InitiatePurchase succeeds and is handed to ProcessPurchase.</summary>
        public static void PayNextPurchase()
        {
            s_PayNext = true;
        }

        public void InitiatePurchase(Product product)
        {
            bool pay = s_PayNext;
            s_PayNext = false;
            Later.Run(() =>
            {
                if (pay)
                {
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Debug.Log("Store stand-in: no billing here, purchase of " + product.definition.id + " not paid");
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                }
            });
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Later.Run(() => callback(true));
        }
    }
}
