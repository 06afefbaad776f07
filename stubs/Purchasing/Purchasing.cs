// Plain stand-in for Unity IAP (store billing), for running the game here; prices come from catalogue.txt beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored; in Unity IAP the module supplies the stores that
        /// products are bought from.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        static bool approveNext;

        static UnityPurchasing()
        {
            Host.OnReset += () => approveNext = false;
        }

        // Stand-in-only, for tests: the next purchase is paid (once).
        public static void ApproveNextPurchase()
        {
            approveNext = true;
        }

        internal static bool TakeApproval()
        {
            bool paid = approveNext;
            approveNext = false;
            return paid;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> wanted = builder.Products.ToList();
            Host.Later(() =>
            {
                if (Host.Offline)
                {
                    Debug.Log("[IAP] billing unreachable");
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                    return;
                }
                Dictionary<string, string> prices = ReadCatalogue();
                List<Product> products = wanted.Select(d => new Product
                {
                    definition = d,
                    availableToPurchase = prices.ContainsKey(Key(d.id)),
                    metadata = new ProductMetadata { localizedPriceString = prices.TryGetValue(Key(d.id), out string price) ? price : string.Empty }
                }).ToList();
                if (!products.Any(p => p.availableToPurchase))
                {
                    Debug.Log("[IAP] none of the products is in the store");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var store = new Store(listener, new ProductCollection(products));
                listener.OnInitialized(store, store);
            });
        }

        // The catalogue names each product by the last part of its store id.
        static string Key(string id) { return id.Substring(id.LastIndexOf('.') + 1); }

        /// <summary>
        /// Unlike Unity IAP, which asks the store, availability and prices come only from this file
        /// as lines of id, tab, price; other lines are skipped, and with no file Initialize reports
        /// NoProductsAvailable.
        /// </summary>
        static Dictionary<string, string> ReadCatalogue()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Purchasing", "catalogue.txt");
            var prices = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] cells = line.Split('\t');
                    if (cells.Length == 2)
                    {
                        prices[cells[0].Trim()] = cells[1].Trim();
                    }
                }
            }
            return prices;
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                // Payment is declined a frame later unless ApproveNextPurchase was called before
                // this call.
                bool paid = TakeApproval();
                Host.Later(() =>
                {
                    string id = product?.definition.id;
                    if (Host.Offline)
                    {
                        Debug.Log("[IAP] purchase of " + id + " failed: billing unreachable");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    }
                    else if (product == null || !product.availableToPurchase)
                    {
                        Debug.Log("[IAP] purchase of " + id + " failed: not in the store");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (paid)
                    {
                        Debug.Log("[IAP] purchase of " + id + " paid");
                        // The returned result is ignored, so a Pending answer is never delivered
                        // again; Unity IAP keeps a pending purchase until it is confirmed.
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    }
                    else
                    {
                        Debug.Log("[IAP] purchase of " + id + " unpaid: payment declined");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default;
            }

            /// <summary>
            /// Always reports failure a frame later; Unity IAP on Apple devices asks the App Store
            /// to restore.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[IAP] restore: no App Store account here");
                Host.Later(() => callback?.Invoke(false));
            }
        }
    }
}
