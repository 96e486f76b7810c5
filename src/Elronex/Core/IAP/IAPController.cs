using System.Collections.Generic;
using EasyMobile;
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Elronex.Core.IAP
{
    /// <summary>
    /// Purchases through the store; premium is granted only when the store reports an active
    /// subscription, and its expiry is kept under "ExpiredTime".
    /// </summary>
    public class IAPController : Singleton<IAPController>
    {
        private void OnEnable()
        {
            InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
            InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
        }

        private void OnDisable()
        {
            InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
            InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;
        }

        public void Purchase(string productId)
        {
            InAppPurchasing.Purchase(productId);
        }

        /// <summary>
        /// A product with a receipt whose subscription is active grants premium until its expiry
        /// date. A null product (store not ready) or one without receipt changes nothing.
        /// </summary>
        public void CheckActiveSubscription(Product product)
        {
            if (product == null || !product.hasReceipt)
            {
                return;
            }
            SubscriptionInfo info = InAppPurchasing.GetSubscriptionInfo(InAppPurchasing.GetIAPProductById(product.definition.id).Name);
            if (info != null && info.isSubscribed() == Result.True)
            {
                PlayerPrefs.SetString("ExpiredTime", info.getExpireDate().ToString());
                GameController.instance.PlayerData.SetPremium(true);
            }
        }

        private void OnPurchaseCompleted(IAPProduct product)
        {
            CheckActiveSubscription(InAppPurchasing.GetProduct(product.Name));
            Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.purchase, new Dictionary<string, object> { { "product", product.Id } });
            Singleton<AnalyticsManager>.Instance.SendEventToAppsflyer(AppsFlyerEvents.purchase, product.Id);
        }

        private void OnPurchaseFailed(IAPProduct product, string reason)
        {
            Debug.Log("Purchase failed: " + reason);
            Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.purchase_canceled, new Dictionary<string, object> { { "reason", reason } });
            Singleton<AnalyticsManager>.Instance.SendEventToAppsflyer(AppsFlyerEvents.purchase_canceled, reason);
        }
    }
}
