// Stand-in for the Java side of the Bazik billing plugin; it answers, as the plugin does, by a message to the GameObject named "BazikStoreHandler".
using System.Text.Json;
using com.unity3d.player;

namespace ir.irancell.bazik.y.iab
{
    public class ServiceBillingBazik
    {
        const string Handler = "BazikStoreHandler";
        static ServiceBillingBazik _instance;
        static string _paidPurchase;

        public static ServiceBillingBazik instance() => _instance ?? (_instance = new ServiceBillingBazik());

        public static void setContext(object activity) { }

        public static void AnswerPaidForTest(string purchaseJson)
        {
            _paidPurchase = purchaseJson;
        }

        public void setPublicKey(string key) { }

        public void startIabServiceInBg()
        {
            UnityPlayer.UnitySendMessage(Handler, "onServiceInitialized", "{\"errorCode\":\"0\",\"data\":\"\"}");
        }

        /// <summary>
        /// No store is asked here: a purchase given to AnswerPaidForTest answers one flow, then is
        /// cleared; otherwise error code 10 comes back.
        /// </summary>
        public void launchPurchaseFlow(string productId, string payload)
        {
            var result = _paidPurchase == null
                ? "{\"errorCode\":\"10\",\"data\":\"not subscribed\"}"
                : "{\"errorCode\":\"0\",\"data\":" + JsonSerializer.Serialize(_paidPurchase) + "}";
            _paidPurchase = null;
            UnityPlayer.UnitySendMessage(Handler, "getPurchaseResult", result);
        }

        public void stopIabHelper() { }
    }
}
