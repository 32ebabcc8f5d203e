// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager and its events, GooglePurchase, GoogleSkuInfo, and Prime31.Utils):
// no store is reached, so the product list cannot be fetched and every purchase answers not paid (purchaseFailedEvent);
// a test may call GoogleIAB.ApproveNextPurchase() so that the next purchase is paid (purchaseSucceededEvent) and owned until consumed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A purchase the store made: owned until it is consumed.</summary>
public class GooglePurchase
{
    public string packageName;
    public string orderId;
    public string productId;
    public string developerPayload;
    public string type;
    public long purchaseTime;
    public string purchaseToken;

    public override string ToString()
    {
        return "<GooglePurchase> packageName: " + packageName + ", orderId: " + orderId + ", productId: " + productId
            + ", developerPayload: " + developerPayload + ", purchaseTime: " + purchaseTime + ", purchaseToken: " + purchaseToken;
    }
}

/// <summary>A product's details as the store lists them.</summary>
public class GoogleSkuInfo
{
    public string title;
    public string price;
    public string type;
    public string description;
    public string productId;
    public string priceCurrencyCode;

    public override string ToString()
    {
        return "<GoogleSkuInfo> title: " + title + ", price: " + price + ", type: " + type + ", description: " + description
            + ", productId: " + productId + ", priceCurrencyCode: " + priceCurrencyCode;
    }
}

/// <summary>The billing calls; their answers come back as GoogleIABManager's events on a later frame.</summary>
public static class GoogleIAB
{
    const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

    static bool s_bound;
    static int s_approvals;
    static int s_orders;
    static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

    /// <summary>For tests only: the next purchase is paid instead of failing.</summary>
    public static void ApproveNextPurchase() { s_approvals++; }

    /// <summary>Binds the billing service; billing is then reported supported.</summary>
    public static void init(string publicKey)
    {
        s_bound = true;
        Debug.Log("GoogleIAB: billing service bound");
        GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
    }

    public static void unbindService() { s_bound = false; }

    public static void enableLogging(bool shouldEnable) { }

    /// <summary>Asks the store for the products' details; no store is reached, so the query fails.</summary>
    public static void queryInventory(string[] skus)
    {
        Debug.Log("GoogleIAB: queryInventory " + string.Join(", ", skus ?? new string[0]));
        string error = s_bound ? "the Google Play Store could not be reached" : "billing service is not bound";
        GoogleIABManager.Post(delegate { GoogleIABManager.RaiseQueryInventoryFailed(error); });
    }

    public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }

    /// <summary>Buys a product: it fails as not paid, unless a test approved it.</summary>
    public static void purchaseProduct(string sku, string developerPayload)
    {
        Debug.Log("GoogleIAB: purchaseProduct " + sku);
        if (s_approvals > 0 && s_bound)
        {
            s_approvals--;
            s_orders++;
            GooglePurchase purchase = new GooglePurchase();
            purchase.packageName = Application.bundleIdentifier;
            purchase.orderId = "stand-in-order-" + s_orders;
            purchase.productId = sku;
            purchase.developerPayload = developerPayload;
            purchase.type = "inapp";
            purchase.purchaseTime = (long)(EngineLoop.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            purchase.purchaseToken = Guid.NewGuid().ToString("N");
            s_owned.Add(purchase);
            string purchaseData = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
            GoogleIABManager.Post(delegate { GoogleIABManager.RaisePurchaseSucceeded(purchase, purchaseData); });
            return;
        }
        string error = s_bound ? "the purchase was not paid" : "billing service is not bound";
        GoogleIABManager.Post(delegate { GoogleIABManager.RaisePurchaseFailed(error, BILLING_RESPONSE_RESULT_USER_CANCELED); });
    }

    /// <summary>Consumes an owned product so that it can be bought again.</summary>
    public static void consumeProduct(string sku)
    {
        GooglePurchase owned = s_owned.Find(p => p.productId == sku);
        if (owned != null) s_owned.Remove(owned);
        GoogleIABManager.Post(delegate
        {
            if (owned != null) GoogleIABManager.RaiseConsumeSucceeded(owned);
            else GoogleIABManager.RaiseConsumeFailed("Item not owned (response: " + BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED + ")");
        });
    }

    public static void consumeProducts(string[] skus)
    {
        foreach (string sku in skus) consumeProduct(sku);
    }
}

/// <summary>The billing events; the plugin raises them on the frames after the calls, as the store answers.</summary>
public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
#pragma warning disable CS0067 // raised by a store that answers; this one never does
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
#pragma warning restore CS0067
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static GoogleIABManager s_instance;

    internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
    internal static void RaisePurchaseSucceeded(GooglePurchase purchase, string purchaseData)
    {
        if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, string.Empty);
        if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
    }
    internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
    internal static void RaiseConsumeSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
    internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

    /// <summary>Runs the answer on the next frame, from the plugin's manager object.</summary>
    internal static void Post(Action answer)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<GoogleIABManager>();
        }
        s_instance.StartCoroutine(s_instance.Answer(answer));
    }

    IEnumerator Answer(Action answer)
    {
        yield return null;
        answer();
    }
}

namespace Prime31
{
    /// <summary>Prime31's logging helper.</summary>
    public static class Utils
    {
        /// <summary>Prints an object, or each item of a list or dictionary.</summary>
        public static void logObject(object obj)
        {
            if (obj == null) { Debug.Log("null"); return; }
            IDictionary dict = obj as IDictionary;
            if (dict != null)
            {
                foreach (DictionaryEntry entry in dict) Debug.Log(entry.Key + ": " + entry.Value);
                return;
            }
            IEnumerable list = obj as IEnumerable;
            if (list != null && !(obj is string))
            {
                foreach (object item in list) Debug.Log(item);
                return;
            }
            Debug.Log(obj);
        }
    }
}
