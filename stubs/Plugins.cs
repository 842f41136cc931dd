// Stand-in for Unity Ads, AdMob, Unity IAP, Simple Android Notifications, Unity Analytics and Firebase Analytics (device services): each call prints what the device would do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Enums;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready = true;

        public static bool IsReady(string placementId) => ready;

        /// <summary>
        /// Unity Ads plays the ad and reports the result later. This stub reports at once for any
        /// placement: Finished when the static ready flag is set, Failed otherwise.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log(ready ? "Unity Ads shown " + placementId : "Unity Ads not ready " + placementId);
            showOptions?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Debug.Log("Firebase " + name);
        public static void LogEvent(string name, string parameterName, int parameterValue) => Debug.Log("Firebase " + name + " " + parameterName + "=" + parameterValue);
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("AdMob initialized " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
        public void Show() => Debug.Log("AdMob banner shown");
        public void Hide() => Debug.Log("AdMob banner hidden");
        public void Destroy() => Debug.Log("AdMob banner destroyed");
    }

    public class InterstitialAd
    {
        public static bool offline;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        /// <summary>
        /// AdMob loads and closes ads asynchronously. Here LoadAd succeeds at once unless the
        /// static offline flag is set, and Show raises OnAdClosed before it returns.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = !offline;
        public bool IsLoaded() => loaded;
        public void Show() { if (loaded) { Debug.Log("AdMob interstitial shown"); loaded = false; OnAdClosed?.Invoke(this, EventArgs.Empty); } }
        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public void LoadAd(AdRequest request, string adUnitId) { }
        /// <summary>
        /// This stub never loads. IsLoaded is always false and Show does nothing, unlike AdMob.
        /// </summary>
        public bool IsLoaded() => false;
        public void Show() { }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        public static void MarkPaid(string productId) => paid.Add(productId);
        public static void ResetPaid() => paid.Clear();

        /// <summary>
        /// Unity IAP calls OnInitialized asynchronously, but this stub calls it before returning.
        /// Every product it builds has empty metadata: an empty price string and a zero price.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (var d in builder.products) store.products.all.Add(new Product(d));
            Debug.Log("Billing initialized " + builder.products.Count + " products");
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public Store(IStoreListener listener) { this.listener = listener; }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>
            /// A purchase succeeds only for ids passed to MarkPaid, and every other id fails with
            /// PaymentDeclined. The Complete or Pending value that ProcessPurchase returns is
            /// ignored.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                bool ok = paid.Contains(product.definition.id);
                Debug.Log("Billing purchase " + product.definition.id + (ok ? " paid" : " declined"));
                if (ok) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Billing restore");
                foreach (var p in products.all.Where(p => p.definition.type != ProductType.Consumable && paid.Contains(p.definition.id)).ToList())
                    listener.ProcessPurchase(new PurchaseEventArgs(p));
                callback(true);
            }
        }
    }
}

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon { Bell, Heart }
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }
}

namespace Assets.SimpleAndroidNotifications.Data
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title, Message, Ticker, LargeIcon;
        public bool Sound, Vibrate, Light, Repeat;
        public int[] Vibration;
        public int LightOnMs, LightOffMs;
        public Color LightColor, SmallIconColor;
        public NotificationIcon SmallIcon;
        public NotificationExecuteMode ExecuteMode;
        public TimeSpan RepeatInterval;
    }
}

namespace Assets.SimpleAndroidNotifications.Helpers
{
    public static class NotificationIdHandler
    {
        static int lastId;
        public static int GetNotificationId() => ++lastId;
    }
}

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static List<NotificationParams> Scheduled = new List<NotificationParams>();

        /// <summary>
        /// Nothing is shown on a device. The notification is only appended to Scheduled and logged,
        /// and CancelAll just empties that list.
        /// </summary>
        public static int SendCustom(NotificationParams notificationParams)
        {
            Scheduled.Add(notificationParams);
            Debug.Log("Notification " + notificationParams.Id + " in " + notificationParams.Delay + (notificationParams.Repeat ? " every " + notificationParams.RepeatInterval : "") + ": " + notificationParams.Title + " - " + notificationParams.Message);
            return notificationParams.Id;
        }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, bool silent = false)
        {
            return SendCustom(new NotificationParams
            {
                Id = Helpers.NotificationIdHandler.GetNotificationId(), Delay = delay, Title = title, Message = message, Ticker = message,
                Sound = !silent, Vibrate = !silent, Vibration = new[] { 500 }, SmallIcon = smallIcon, SmallIconColor = smallIconColor, LargeIcon = "app_icon"
            });
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
