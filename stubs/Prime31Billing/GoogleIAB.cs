// Stand-in for Prime31's Google In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// a store that takes no money. Answers come on a later frame through GoogleIABManager's events, as the plugin's do.
// init reports billing supported; queryInventory answers the owned purchases (and no sku infos: the game reads none);
// purchaseProduct fails as an unpaid purchase; consumeProduct uses up an owned purchase.
// Test hooks, for tests only (nothing in the game, host or settings sets them): GoogleIAB.StandInPaid = true makes
// purchases succeed (the sku becomes owned until consumed); GoogleIAB.StandInOwned lists the owned skus.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    public static bool StandInPaid;
    public static readonly List<string> StandInOwned = new List<string>();
    static bool _started;

    public static void init(string publicKey)
    {
        _started = true;
        Debug.Log("GoogleIAB: billing service connected");
        PluginCallbacks.Later(GoogleIABManager.BillingSupported);
    }

    public static void queryInventory(string[] skus)
    {
        if (!_started) { PluginCallbacks.Later(() => GoogleIABManager.QueryInventoryFailed("Billing service not set up")); return; }
        var purchases = StandInOwned.ConvertAll(sku => new GooglePurchase { productId = sku });
        PluginCallbacks.Later(() => GoogleIABManager.QueryInventorySucceeded(purchases, new List<GoogleSkuInfo>()));
    }

    public static void purchaseProduct(string sku)
    {
        Debug.Log("GoogleIAB: purchase " + sku + (StandInPaid ? " (paid)" : " (not paid)"));
        string error = !_started ? "Billing service not set up"
            : StandInOwned.Contains(sku) ? "Item already owned (response: 7)"
            : !StandInPaid ? "User canceled (response: 1)" : null;
        if (error != null) { PluginCallbacks.Later(() => GoogleIABManager.PurchaseFailed(error)); return; }
        StandInOwned.Add(sku);
        PluginCallbacks.Later(() => GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku }));
    }

    public static void consumeProduct(string sku)
    {
        if (!StandInOwned.Remove(sku)) { PluginCallbacks.Later(() => GoogleIABManager.ConsumePurchaseFailed("Item not owned (response: 8)")); return; }
        Debug.Log("GoogleIAB: consumed " + sku);
        PluginCallbacks.Later(() => GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase { productId = sku }));
    }
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported() => billingSupportedEvent?.Invoke();
    internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
    internal static void QueryInventoryFailed(string error) => queryInventoryFailedEvent?.Invoke(error);
    internal static void PurchaseSucceeded(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
    internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
    internal static void ConsumePurchaseSucceeded(GooglePurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
    internal static void ConsumePurchaseFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
}

public class GooglePurchase
{
    public string productId;
    public override string ToString() => "<GooglePurchase> productId: " + productId;
}

public class GoogleSkuInfo { }
