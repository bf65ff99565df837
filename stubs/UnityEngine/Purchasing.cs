// Stand-in for the Unity In-App Purchasing package, written from its callers in src/, not from Unity's source.
// A billing stand-in that answers "unpaid": purchases fail unless a test has set StoreController.paid.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        /// <summary>
        /// Always the same as id here; Unity's definition can carry a separate store-specific id.
        /// </summary>
        public string storeSpecificId => id;
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true here; in Unity this depends on what the store reports for the product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class CartItem
    {
        public CartItem(Product product) { Product = product; }
        public Product Product { get; }
    }

    public class Cart
    {
        readonly List<CartItem> items = new List<CartItem>();

        public Cart(Product product) { items.Add(new CartItem(product)); }
        public IReadOnlyList<CartItem> Items() => items;
    }

    public abstract class Order
    {
        protected Order(Cart cart) { CartOrdered = cart; }
        public Cart CartOrdered { get; }
    }

    public class PendingOrder : Order { public PendingOrder(Cart cart) : base(cart) { } }

    public class ConfirmedOrder : Order { public ConfirmedOrder(Cart cart) : base(cart) { } }

    public class FailedOrder : Order
    {
        public FailedOrder(Cart cart, PurchaseFailureReason reason) : base(cart) { FailureReason = reason; }
        public PurchaseFailureReason FailureReason { get; }
    }

    public class Orders
    {
        public Orders(List<ConfirmedOrder> confirmedOrders) { ConfirmedOrders = confirmedOrders; }
        public IReadOnlyList<ConfirmedOrder> ConfirmedOrders { get; }
    }

    public class ProductFetchFailed
    {
        public ProductFetchFailed(string reason) { FailureReason = reason; }
        public string FailureReason { get; }
    }

    public class PurchasesFetchFailureDescription
    {
        public PurchasesFetchFailureDescription(string message) { this.message = message; }
        public string message { get; }
    }

    public class StoreConnectionFailureDescription
    {
        public StoreConnectionFailureDescription(string message) { this.message = message; }
        public string message { get; }
    }

    public static class UnityIAPServices
    {
        public static StoreController StoreController() => new StoreController();
    }

    public class StoreController
    {
        /// <summary>Set by a test to make purchases go through; otherwise every purchase is declined.</summary>
        public static bool paid;

        readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        readonly List<ConfirmedOrder> confirmed = new List<ConfirmedOrder>();

#pragma warning disable CS0067 // the stand-in never disconnects nor fails a fetch
        public event Action<PendingOrder> OnPurchasePending;
        public event Action<FailedOrder> OnPurchaseFailed;
        public event Action<StoreConnectionFailureDescription> OnStoreDisconnected;
        public event Action<List<Product>> OnProductsFetched;
        public event Action<ProductFetchFailed> OnProductsFetchFailed;
        public event Action<Orders> OnPurchasesFetched;
        public event Action<PurchasesFetchFailureDescription> OnPurchasesFetchFailed;
#pragma warning restore CS0067

        internal StoreController() { }

        /// <summary>Already completed, so the caller's code after the await goes on at once on its own thread.</summary>
        public Task Connect() => Task.CompletedTask;

        public void FetchProducts(List<ProductDefinition> definitions)
        {
            var fetched = new List<Product>();
            foreach (ProductDefinition definition in definitions)
            {
                var product = new Product(definition);
                products[definition.id] = product;
                fetched.Add(product);
            }
            OnProductsFetched?.Invoke(fetched);
        }

        /// <summary>Nothing was ever bought here: no confirmed orders.</summary>
        public void FetchPurchases() => OnPurchasesFetched?.Invoke(new Orders(new List<ConfirmedOrder>()));

        public Product GetProductById(string productId) => productId != null && products.TryGetValue(productId, out Product p) ? p : null;

        public void PurchaseProduct(Product product)
        {
            var cart = new Cart(product);
            if (paid) OnPurchasePending?.Invoke(new PendingOrder(cart));
            else OnPurchaseFailed?.Invoke(new FailedOrder(cart, PurchaseFailureReason.PaymentDeclined));
        }

        public void ConfirmPurchase(PendingOrder order) => confirmed.Add(new ConfirmedOrder(order.CartOrdered));

        /// <summary>
        /// Always reports failure with this message; Unity's version asks the platform store for
        /// the user's earlier purchases.
        /// </summary>
        public void RestoreTransactions(Action<bool, string> callback) => callback?.Invoke(false, "Nothing to restore");
    }
}
