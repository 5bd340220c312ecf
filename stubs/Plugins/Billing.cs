// Stands in for the billing plug-ins: StoreKit on iOS (StoreKitBinding, StoreKitManager's events) and Google in-app
// billing on Android (IABAndroid, IABAndroidManager's events). They answer unpaid: every purchase request ends in the
// cancelled event and a restore finds nothing. Only a test's own call to CompletePurchaseForTest raises a success.
using System;
using System.Collections.Generic;

public static class StoreKitManager
{
    public static event Action<string, string, int> purchaseSuccessful;   // product id, receipt, quantity
    public static event Action<string> purchaseFailed;                    // error
    public static event Action<string> purchaseCancelled;                 // error

    internal static void Succeeded(string productId, string receipt, int quantity) { purchaseSuccessful?.Invoke(productId, receipt, quantity); }
    internal static void Cancelled(string error) { purchaseCancelled?.Invoke(error); }
}

public static class StoreKitBinding
{
    /// <summary>Whether the device allows purchases at all.</summary>
    public static bool canPay = true;
    public static readonly List<string> purchaseRequests = new List<string>();

    public static bool canMakePayments() { return canPay; }

    public static void purchaseProduct(string productIdentifier, int quantity)
    {
        purchaseRequests.Add(productIdentifier);
        StoreKitManager.Cancelled("Purchase cancelled: " + productIdentifier);
    }

    /// <summary>For tests only: the store reports the product as paid.</summary>
    public static void CompletePurchaseForTest(string productIdentifier)
    {
        StoreKitManager.Succeeded(productIdentifier, "test receipt", 1);
    }
}

public static class IABAndroidManager
{
    public static event Action<bool> billingSupportedEvent;
    public static event Action<string> purchaseSucceededEvent;        // product id
    public static event Action<string> purchaseFailedEvent;           // error
    public static event Action<string> purchaseCancelledEvent;        // product id
    public static event Action transactionsRestoredEvent;
    public static event Action<string> transactionRestoreFailedEvent; // error

    internal static void BillingSupported(bool supported) { billingSupportedEvent?.Invoke(supported); }
    internal static void Succeeded(string productId) { purchaseSucceededEvent?.Invoke(productId); }
    internal static void Cancelled(string productId) { purchaseCancelledEvent?.Invoke(productId); }
    internal static void Restored() { transactionsRestoredEvent?.Invoke(); }
}

public static class IABAndroid
{
    public static string publicKey;
    /// <summary>Whether the device's market supports in-app billing.</summary>
    public static bool billingSupported = true;
    public static readonly List<string> purchaseRequests = new List<string>();

    public static void init(string key) { publicKey = key; }
    public static void startCheckBillingAvailableRequest() { IABAndroidManager.BillingSupported(billingSupported); }

    public static void purchaseProduct(string productId)
    {
        purchaseRequests.Add(productId);
        IABAndroidManager.Cancelled(productId);
    }

    /// <summary>Nothing was ever bought, so the restore finishes with no purchases.</summary>
    public static void restoreTransactions() { IABAndroidManager.Restored(); }

    /// <summary>For tests only: the market reports the product as paid.</summary>
    public static void CompletePurchaseForTest(string productId) { IABAndroidManager.Succeeded(productId); }
}
