// Stand-in for Unity IAP (UnityEngine.Purchasing): the members PurchaseManager calls. It is a
// billing stand-in for the Google Play store: it initialises at once with the products the code
// asks for, and every purchase fails as unpaid (PaymentDeclined), answered on the next frame as
// the store's purchase sheet answers. Only a test's own call to
// UnityPurchasing.SucceedNextPurchaseForTest makes the next purchase go through, with the receipt
// the test gives.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        // The stand-in never fails to initialise.
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>A product's ids in particular stores.</summary>
    public class IDs
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                byStore[store] = id;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId;
            if (storeIDs == null || !storeIDs.byStore.TryGetValue(UnityPurchasing.Store, out storeId))
                storeId = id;
            products.Add(new ProductDefinition(id, storeId));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        /// <summary>The product with this id; null if there is none.</summary>
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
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

    public interface IExtensionProvider
    {
    }

    public static class UnityPurchasing
    {
        internal const string Store = "GooglePlay";

        // Set only by SucceedNextPurchaseForTest; taken by the next purchase.
        static string nextPurchaseReceipt;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener);
            foreach (ProductDefinition definition in builder.products)
                store.products.all.Add(new Product(definition));
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the next purchase succeeds, and the listener's ProcessPurchase
        /// gets the product with this receipt.</summary>
        public static void SucceedNextPurchaseForTest(string receipt)
        {
            nextPurchaseReceipt = receipt;
        }

        class StandInStore : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            readonly ProductCollection collection = new ProductCollection();

            public StandInStore(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products { get { return collection; } }

            /// <summary>The store's purchase sheet opens; its answer comes on the next frame.</summary>
            public void InitiatePurchase(Product product)
            {
                string receipt = nextPurchaseReceipt;
                nextPurchaseReceipt = null;
                GameObject go = new GameObject("StorePurchase");
                Object.DontDestroyOnLoad(go);
                go.AddComponent<Answerer>().StartCoroutine(AnswerNextFrame(go, product, receipt));
            }

            IEnumerator AnswerNextFrame(GameObject go, Product product, string receipt)
            {
                yield return null;
                Object.Destroy(go);
                if (receipt == null)
                {
                    Debug.Log("Purchasing: " + product.definition.storeSpecificId + " not paid (PaymentDeclined)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    yield break;
                }
                product.receipt = receipt;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        class Answerer : MonoBehaviour
        {
        }
    }
}
