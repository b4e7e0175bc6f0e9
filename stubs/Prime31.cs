// Stand-in for the Prime31 Android plug-ins (Etcetera, AdMob, Google in-app billing): nothing native;
// toasts, review prompts, shares and ads log what they would show to Engine.Out, and the billing
// stand-in answers unpaid (only a test's GoogleIAB.GrantForTest call puts a purchase in the inventory).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public static void showToast(string text, bool useShortDuration)
        {
            Engine.Out.WriteLine("[Toast] " + text);
        }

        public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
        {
            Engine.Out.WriteLine("[Review] " + title + ": " + message);
        }

        public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fileUri)
        {
            Engine.Out.WriteLine("[Share] " + chooserText + ": " + text + (string.IsNullOrEmpty(fileUri) ? string.Empty : " (image " + fileUri + ")"));
        }
    }

    public enum AdMobAdPlacement
    {
        TOP_CENTER
    }

    public enum AdMobAndroidAd
    {
        SmartBanner
    }

    public static class AdMobAndroid
    {
        static bool interstitialReady;

        static AdMobAndroid()
        {
            Engine.Resetting += () => interstitialReady = false;
        }

        public static void requestInterstitial(string interstitialUnitId)
        {
            // The interstitial counts as ready as soon as it is requested. The real plug-in first
            // loads it from AdMob, so it becomes ready later, or not at all if the load fails.
            interstitialReady = true;
            Engine.Out.WriteLine("[AdMob] interstitial requested (" + interstitialUnitId + ")");
        }

        public static bool isInterstitialReady()
        {
            return interstitialReady;
        }

        public static void displayInterstitial()
        {
            if (!interstitialReady)
                return;
            interstitialReady = false;
            Engine.Out.WriteLine("[AdMob] interstitial shown");
        }

        public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
        {
            Engine.Out.WriteLine("[AdMob] banner created (" + type + ", " + placement + ")");
        }

        public static void hideBanner(bool shouldHide)
        {
            Engine.Out.WriteLine("[AdMob] banner " + (shouldHide ? "hidden" : "shown"));
        }
    }

    public class GooglePurchase
    {
        public enum GooglePurchaseState { Purchased }

        public string orderId;
        public string productId;
        public long purchaseTime;
        public GooglePurchaseState purchaseState;
        public string purchaseToken;

        public override string ToString()
        {
            return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
        }
    }

    public class GoogleSkuInfo
    {
        public string title;
        public string price;
        public string description;
        public string productId;

        public override string ToString()
        {
            return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}", productId, title, price);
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
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        // A fresh session drops the listeners of the objects it destroyed.
        static GoogleIABManager()
        {
            Engine.Resetting += () =>
            {
                billingSupportedEvent = null;
                billingNotSupportedEvent = null;
                queryInventorySucceededEvent = null;
                queryInventoryFailedEvent = null;
                purchaseCompleteAwaitingVerificationEvent = null;
                purchaseSucceededEvent = null;
                purchaseFailedEvent = null;
                consumePurchaseSucceededEvent = null;
                consumePurchaseFailedEvent = null;
            };
        }

        internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        internal static void RaiseQueryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
        internal static void RaisePurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void RaisePurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
    }

    public static class GoogleIAB
    {
        // Billing response code sent when the user leaves the payment unpaid (user canceled).
        const int ResponseUserCanceled = 1;
        static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
        static bool inited;
        static int orders;

        static GoogleIAB()
        {
            Engine.Resetting += () => { owned.Clear(); inited = false; };
        }

        /// <summary>Test only: the store records sku as bought, so the next queryInventory returns it
        /// and purchaseProduct(sku) succeeds. Nothing else grants a purchase.</summary>
        public static void GrantForTest(string sku)
        {
            if (!owned.ContainsKey(sku))
                owned[sku] = new GooglePurchase { productId = sku, orderId = "TEST." + (++orders), purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = GooglePurchase.GooglePurchaseState.Purchased, purchaseToken = Guid.NewGuid().ToString("N") };
        }

        public static void init(string publicKey)
        {
            inited = true;
            Engine.Out.WriteLine("[Billing] init");
            // Billing is always reported as supported, synchronously inside init. The real plug-in
            // checks the device's billing service and may raise billingNotSupportedEvent instead,
            // which this stub never does.
            GoogleIABManager.RaiseBillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            if (!inited)
            {
                GoogleIABManager.RaiseQueryInventoryFailed("billing not initialized");
                return;
            }
            var purchases = new List<GooglePurchase>();
            var infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
            {
                // The store details are made up: the title and description repeat the sku and the
                // price is empty. The real store returns the product's listed title, description
                // and price.
                infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = string.Empty });
                if (owned.TryGetValue(sku, out GooglePurchase p))
                    purchases.Add(p);
            }
            GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos);
        }

        public static void purchaseProduct(string sku)
        {
            Engine.Out.WriteLine("[Billing] purchase " + sku);
            if (owned.TryGetValue(sku, out GooglePurchase p))
                GoogleIABManager.RaisePurchaseSucceeded(p);
            else
                GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " not paid", ResponseUserCanceled);
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            if (obj is System.Collections.IEnumerable list && !(obj is string))
                foreach (object o in list)
                    Engine.Out.WriteLine(o);
            else
                Engine.Out.WriteLine(obj);
        }
    }
}
