// Stand-in for EasyMobile's InAppPurchasing over Unity IAP (UnityEngine.Purchasing Product): an unpaid store.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace EasyMobile
{
    /// <summary>A product of the catalogue as EasyMobile's settings list it.</summary>
    public class IAPProduct
    {
        public string Name;
        public string Id;
        public string Price;
    }

    /// <summary>
    /// Nothing is owned and every purchase fails (PurchaseFailed at once), unless a test marks a
    /// product owned with SetOwnedForTest.
    /// </summary>
    public static class InAppPurchasing
    {
        /// <summary>The catalogue (the game's EasyMobile settings): one subscription.</summary>
        public static List<IAPProduct> Products = new List<IAPProduct>
        {
            new IAPProduct { Name = "royal", Id = "royal_weekly", Price = "7.49 $" }
        };

        private static readonly Dictionary<string, DateTime> owned = new Dictionary<string, DateTime>();

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct, string> PurchaseFailed;

        public static bool IsInitialized() => true;

        public static IAPProduct[] GetAllIAPProducts() => Products.ToArray();

        public static IAPProduct GetIAPProductByName(string productName) => Products.Find(p => p.Name == productName);

        public static IAPProduct GetIAPProductById(string productId) => Products.Find(p => p.Id == productId);

        /// <summary>The store's product (null when not in the catalogue).</summary>
        public static Product GetProduct(string productName)
        {
            IAPProduct p = GetIAPProductByName(productName);
            if (p == null)
                return null;
            return new Product(new ProductDefinition(p.Id), new ProductMetadata(p.Price), owned.ContainsKey(productName));
        }

        public static void Purchase(string productName)
        {
            PurchaseFailed?.Invoke(GetIAPProductByName(productName), "Payment declined");
        }

        /// <summary>Null when the product has no receipt.</summary>
        public static SubscriptionInfo GetSubscriptionInfo(string productName)
        {
            return owned.TryGetValue(productName, out DateTime expiry) ? new SubscriptionInfo(expiry) : null;
        }

        /// <summary>Test hook: the store reports the product bought, expiring at expiry.</summary>
        public static void SetOwnedForTest(string productName, DateTime expiry) => owned[productName] = expiry;

        /// <summary>Test hook: nothing owned.</summary>
        public static void ResetForTest()
        {
            owned.Clear();
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum Result { True, False }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, bool hasReceipt)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.hasReceipt = hasReceipt;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool hasReceipt { get; }
    }

    public class SubscriptionInfo
    {
        private readonly DateTime expireDate;

        public SubscriptionInfo(DateTime expireDate)
        {
            this.expireDate = expireDate;
        }

        public DateTime getExpireDate() => expireDate;
        public Result isSubscribed() => expireDate > DateTime.Now ? Result.True : Result.False;
    }
}
