/*
 * Wraps an Android billing plugin reached through AndroidJavaObject and buys one fixed
 * non-consumable product. BuyProduct starts the plugin service on first use. A purchase is then
 * launched either straight after a successful initialization result or on a later BuyProduct call.
 * Result strings arriving in onServiceInitialized and getPurchaseResult are parsed as JSON and
 * raised as the static events that BazikInAppController listens to. The static pluginUtilsClass
 * doubles as the setup flag and is cleared on any initialization failure, so setup is repeated.
 */
using System;
using UnityEngine;

public class BazikStoreHandler : MonoBehaviour
{
    public string publicKey;
    public string payload;

    /// <summary>
    /// Shape of each result string. errorCode arrives as a JSON string and is parsed with
    /// int.Parse; 0 means success.
    /// </summary>
    private class PurchaseResult
    {
        public string errorCode;
        public string data;
    }

    /// <summary>
    /// Static, so every subscriber hears results no matter which handler instance received them.
    /// </summary>
    public static event Action<int, string> purchasedFailedEvent;
    public static event Action<int, string> initializeFailedEvent;
    public static event Action<Purchase> purchasedSuccessfulEvent;

    private readonly Product _product = new Product("033P183899",
       Product.ProductType.NonConsumable);

    private class Product
    {
        public enum ProductType { Consumable, NonConsumable }
        public string productId;
        public ProductType type;

        public Product(string pId, ProductType pType)
        {
            productId = pId;
            type = pType;
        }
    }

    private bool isInitialized = false;

    /// <summary>
    /// Static, so it is shared across instances and scene loads; non-null means setup has run.
    /// </summary>
    static AndroidJavaObject pluginUtilsClass = null;
    static AndroidJavaObject activityContext = null;

    /// <summary>
    /// Returns false on the call that performs setup, even when setup succeeds, so the caller
    /// doesn't launch a purchase before the service reports back. Returns true only when an earlier
    /// call already set up the plugin.
    /// </summary>
    private bool IsInitialized()
    {
        if (pluginUtilsClass == null)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            using (AndroidJavaClass pluginUtils = new AndroidJavaClass("ir.irancell.bazik.y.iab.ServiceBillingBazik"))
            {
                if (pluginUtils != null)
                {
                    pluginUtilsClass = pluginUtils.CallStatic<AndroidJavaObject>("instance");
                    pluginUtilsClass.CallStatic("setContext", activityContext);
                    pluginUtilsClass.Call("setPublicKey", publicKey);
                    pluginUtilsClass.Call("startIabServiceInBg");
                }
                else
                {
                    Debug.Log("Failed to connect to Billing Library");
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// For example, Start's call runs setup and launches nothing; onServiceInitialized with
    /// errorCode 0 then launches the purchase.
    /// </summary>
    public void BuyProduct()
    {
        if (IsInitialized())
        {
            pluginUtilsClass.Call("launchPurchaseFlow", _product.productId, payload);
        }
    }

    /// <summary>
    /// An empty result raises code -1, and invalid JSON or a non-numeric errorCode raises code 6.
    /// Each failure nulls pluginUtilsClass so the next BuyProduct repeats setup.
    /// </summary>
    public void onServiceInitialized(string result)
    {
        if (result == null || result.Length == 0 || result == "")
        {
            pluginUtilsClass = null;
            initializeFailedEvent(-1, "unknown error in Init!!!");
            return;
        }
        try
        {
            var objectResult = JsonUtility.FromJson<PurchaseResult>(result);
            var errorCode = int.Parse(objectResult.errorCode);
            var data = objectResult.data;
            if (errorCode == 0)
            {
                pluginUtilsClass.Call("launchPurchaseFlow", _product.productId, payload);
            }
            else
            {
                pluginUtilsClass = null;
                initializeFailedEvent(errorCode, data);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Init Exception : " + e.Message);
            pluginUtilsClass = null;
            initializeFailedEvent(6, "Result Invalid in service initialize");
        }
    }

    /// <summary>
    /// Success requires errorCode 0, after which data is parsed as a Purchase. Empty input gives
    /// -1. Any exception in the try block, including one thrown by a success listener, gives 6.
    /// </summary>
    public void getPurchaseResult(string result)
    {
        if (result == null || result.Length == 0 || result == "")
        {
            purchasedFailedEvent(-1, "unknown error in Pruchase!!!");
            return;
        }
        try
        {
            var objectResult = JsonUtility.FromJson<PurchaseResult>(result);
            var errorCode = int.Parse(objectResult.errorCode);
            var data = objectResult.data;

            if (errorCode == 0)
            {
                purchasedSuccessfulEvent(JsonUtility.FromJson<Purchase>(data));
                Debug.Log("Json data : " + data);
            }
            else
            {
                purchasedFailedEvent(errorCode, data);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Purchase Exception : " + e.Message);
            purchasedFailedEvent(6, "Result Invalid in purchase");
        }
    }

    /// <summary>
    /// Stops the helper only if setup ran and wasn't cleared by a failure.
    /// </summary>
    private void OnApplicationQuit()
    {
        if(pluginUtilsClass != null)
        {
            pluginUtilsClass.Call("stopIabHelper");
        }
    }
} 
