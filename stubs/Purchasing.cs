// Stand-in for Unity IAP (UnityEngine.Purchasing): no billing service, only the members that
// PurchaseManager calls. It answers unpaid: every purchase is declined and no product has a
// receipt, unless a test's own call sets pays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public void AddProduct(string id, ProductType type) =>
            products.all.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
    }

    public static class UnityPurchasing
    {
        // False in every run: only a test's own call sets the store to take payment.
        public static bool pays;

        /// <summary>
        /// Unity IAP finishes initialization later through the listener, but this stub calls
        /// OnInitialized at once, before Initialize returns.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store { listener = listener, products = builder.products });

        private class Store : IStoreController
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            /// <summary>
            /// Here the outcome reaches the listener inside InitiatePurchase. In Unity IAP it
            /// arrives later, after the store's purchase flow.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null || !pays)
                {
                    listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Debug.Log("The store takes payment for " + productId);
                product.hasReceipt = true;
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}
