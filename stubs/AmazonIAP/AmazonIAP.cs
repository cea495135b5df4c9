// Stand-in for Amazon's In-App Purchasing plugin (AmazonIAP, AmazonIAPManager, AmazonItem, AmazonReceipt): a store that
// takes no money. Answers come on a later frame through AmazonIAPManager's events. The SDK reports itself available
// (test mode) to each onSdkAvailableEvent listener; item data requests answer no items (the game reads none);
// purchases fail as unpaid.
// Test hook, for tests only (nothing in the game, host or settings sets it): AmazonIAP.StandInPaid = true makes
// purchases succeed with a receipt for the sku.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AmazonIAP
{
    public static bool StandInPaid;

    public static void initiateItemDataRequest(string[] items) =>
        PluginCallbacks.Later(() => AmazonIAPManager.ItemDataRequestFinished(new List<string>(), new List<AmazonItem>()));

    public static void initiatePurchaseRequest(string sku)
    {
        Debug.Log("AmazonIAP: purchase " + sku + (StandInPaid ? " (paid)" : " (not paid)"));
        if (StandInPaid)
            PluginCallbacks.Later(() => AmazonIAPManager.PurchaseSuccessful(new AmazonReceipt { sku = sku, type = "CONSUMABLE" }));
        else
            PluginCallbacks.Later(() => AmazonIAPManager.PurchaseFailed("FAILED"));
    }
}

public static class AmazonIAPManager
{
    public static event Action<bool> onSdkAvailableEvent
    {
        add { PluginCallbacks.Later(() => value(true)); }
        remove { }
    }
    public static event Action<string> onGetUserIdResponseEvent;
    public static event Action itemDataRequestFailedEvent;
    public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
    public static event Action purchaseUpdatesRequestFailedEvent;
    public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

    internal static void ItemDataRequestFinished(List<string> unavailable, List<AmazonItem> items) => itemDataRequestFinishedEvent?.Invoke(unavailable, items);
    internal static void PurchaseFailed(string reason) => purchaseFailedEvent?.Invoke(reason);
    internal static void PurchaseSuccessful(AmazonReceipt receipt) => purchaseSuccessfulEvent?.Invoke(receipt);
}

public class AmazonItem { }

public class AmazonReceipt
{
    public string sku;
    public string type;
    public override string ToString() => "<AmazonReceipt> type: " + type + ", sku: " + sku;
}
