/*
 * Sells and restores a premium unlock through Unity In-App Purchasing. Start initialises Unity
 * Services, then Initialize connects the store controller and fetches the five product identifiers
 * as non-consumables. When the products arrive, OnProductsFetched fetches past purchases, and
 * OnPurchasesFetched grants premium if a confirmed order holds one of them. New purchases arrive
 * through OnPurchasePending, which grants premium and then confirms the order. The shared instance
 * is set in Awake, and the handlers are detached in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;
using UnityEngine.Purchasing;
using RuntimePlatform = UnityEngine.RuntimePlatform;

public class StoreManager : MonoBehaviour
{
    /// <summary>
    /// Each of these identifiers unlocks the same premium state; the code treats none of them
    /// differently.
    /// </summary>
    public static string[] productIds = new string[]
    {
        "com.telrivia.dominoessandbox.activate1",
        "com.telrivia.dominoessandbox.activate2",
        "com.telrivia.dominoessandbox.activate3",
        "com.telrivia.dominoessandbox.activate4",
        "com.telrivia.dominoessandbox.activate5"
    };

    public static StoreManager instance;

    private StoreController m_StoreController; // The Unity Purchasing system.

    /// <summary>
    /// Passed to Unity Services as the environment name before the store controller is requested.
    /// </summary>
    private string environment = "production";

    /// <summary>
    /// Set while an iOS or macOS restore runs, so OnPurchasePending can tell restored orders from
    /// new ones.
    /// </summary>
    private bool isRestoringPurchases = false;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        InitializeStore();
    }

    void OnDestroy()
    {
        // Detaches every handler so the controller does not call into this destroyed component.
        if (m_StoreController != null)
        {
            m_StoreController.OnPurchasePending -= OnPurchasePending;
            m_StoreController.OnPurchaseFailed -= OnPurchaseFailed;
            m_StoreController.OnStoreDisconnected -= OnStoreDisconnected;
            m_StoreController.OnProductsFetched -= OnProductsFetched;
            m_StoreController.OnProductsFetchFailed -= OnProductsFetchFailed;
            m_StoreController.OnPurchasesFetched -= OnPurchasesFetched;
            m_StoreController.OnPurchasesFetchFailed -= OnPurchasesFetchFailed;
        }
    }

    public async void InitializeStore()
    {
        try
        {
            var options = new InitializationOptions().SetEnvironmentName(environment);
            // Unity Services is initialised before the store controller is requested.
            await UnityServices.InitializeAsync(options);
            await Initialize();
        }
        catch (Exception exception)
        {
            Debug.LogError($"An error occurred during initialization: {exception}");
        }
    }

    public async Task Initialize()
    {
        // A non-null controller counts as initialised, so repeated calls, for example from
        // BuyProductID, return here.
        if (IsInitialized())
        {
            return;
        }

        m_StoreController = UnityIAPServices.StoreController();

        // Removing before adding keeps a handler from being attached twice if this code runs again
        // on the same controller.
        m_StoreController.OnPurchasePending -= OnPurchasePending;
        m_StoreController.OnPurchasePending += OnPurchasePending;

        m_StoreController.OnPurchaseFailed -= OnPurchaseFailed;
        m_StoreController.OnPurchaseFailed += OnPurchaseFailed;

        m_StoreController.OnStoreDisconnected += OnStoreDisconnected;

        try
        {
            // Products are requested only after Connect succeeds. On failure the method returns
            // with the purchase handlers attached but no products fetched.
            await m_StoreController.Connect();
            Tracker.instance.Track("store_connect_success");
        }
        catch (Exception exception)
        {
            Debug.LogError($"Store connection failed: {exception}");
            Tracker.instance.Track("store_connect_failed");
            return;
        }

        m_StoreController.OnProductsFetched -= OnProductsFetched;
        m_StoreController.OnProductsFetched += OnProductsFetched;

        m_StoreController.OnProductsFetchFailed -= OnProductsFetchFailed;
        m_StoreController.OnProductsFetchFailed += OnProductsFetchFailed;

        var products = new List<ProductDefinition>();

        foreach (string productId in productIds)
        {
            products.Add(new ProductDefinition(productId, ProductType.NonConsumable));
        }

        // The result arrives through OnProductsFetched or OnProductsFetchFailed.
        m_StoreController.FetchProducts(products);
    }

    bool IsInitialized()
    {
        return m_StoreController != null;
    }

    void OnProductsFetched(List<Product> products)
    {
        // Purchase-fetch handlers are attached here, so past purchases are fetched only once
        // product definitions are known.
        m_StoreController.OnPurchasesFetched -= OnPurchasesFetched;
        m_StoreController.OnPurchasesFetched += OnPurchasesFetched;

        m_StoreController.OnPurchasesFetchFailed -= OnPurchasesFetchFailed;
        m_StoreController.OnPurchasesFetchFailed += OnPurchasesFetchFailed;

        m_StoreController.FetchPurchases();
    }

    void OnProductsFetchFailed(ProductFetchFailed failure)
    {
        Debug.LogError("Products fetch failed: " + failure.FailureReason);
    }

    void OnPurchasesFetched(Orders orders)
    {
        // The flag breaks all three loops at the first match. Premium is granted and the message
        // shown once, however many owned orders match.
        bool restored = false;
        foreach (ConfirmedOrder confirmedOrder in orders.ConfirmedOrders)
        {
            foreach (CartItem cartItem in confirmedOrder.CartOrdered.Items())
            {
                foreach (string productId in productIds)
                {
                    if (cartItem.Product.definition.id == productId)
                    {
                        restored = true;
                        break;
                    }
                }
                if (restored) break;
            }
            if (restored) break;
        }
        if (restored)
        {
            MessageDialog.instance.Show("Activation restored.");
            PlayerManager.instance.SetPremium();
        }
    }

    void OnPurchasesFetchFailed(PurchasesFetchFailureDescription failure)
    {
        Debug.LogError("Purchases fetch failed: " + failure.message);
    }

    void OnStoreDisconnected(StoreConnectionFailureDescription failure)
    {
        Debug.LogError("Store disconnected: " + failure.message);
    }

    public void BuyProductID(string productId)
    {
        // If the controller does not exist yet, this only starts initialisation and returns; the
        // purchase is not queued and has to be started again.
        if (!IsInitialized())
        {
            InitializeStore();
            return;
        }

        Tracker.instance.Track("Buy " + productId);

        Product product = m_StoreController.GetProductById(productId);

        // A missing or unavailable product is only logged, and no message reaches the player.
        if (product != null && product.availableToPurchase)
        {
            Debug.Log($"Purchasing product asynchronously: '{product.definition.id}'");
            m_StoreController.PurchaseProduct(product);
        }
        else
        {
            Debug.Log("BuyProductID: FAIL. Product not found or unavailable for purchase.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restore is requested only on iOS and macOS; elsewhere this does nothing, and owned
        // products are recognised by the purchase fetch after startup.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            isRestoringPurchases = true;
            // Orders reported through OnPurchasePending while the flag is set show the restore
            // message. The callback clears the flag whether the restore succeeded or not.
            m_StoreController.RestoreTransactions((result, error) =>
            {
                isRestoringPurchases = false;
                if (!result)
                {
                    // Restore purchases failed.
                    Debug.LogError("Restore transactions failed: " + error);
                }
            });
        }
    }

    void OnPurchasePending(PendingOrder pendingOrder)
    {
        // Only the first cart item is read. Every product grants the same premium, so its id
        // serves only for tracking and the message.
        string productId = pendingOrder.CartOrdered.Items()[0].Product.definition.id;

        Tracker.instance.Track("Purchase " + productId);

        if (!isRestoringPurchases)
        {
            MessageDialog.instance.Show("Activation successful.");
        }
        else
        {
            MessageDialog.instance.Show("Restored purchase: " + productId);
        }

        // Premium is set before the order is confirmed with the store.
        PlayerManager.instance.SetPremium();

        m_StoreController.ConfirmPurchase(pendingOrder);
    }

    void OnPurchaseFailed(FailedOrder failedOrder)
    {
        // Logs the store-specific id of the first cart item, not the product id used elsewhere.
        Debug.LogError(
            "OnPurchaseFailed: Product '" + failedOrder.CartOrdered.Items()[0].Product.definition.storeSpecificId + "', " +
            $"Reason: {failedOrder.FailureReason}");
    }
}
