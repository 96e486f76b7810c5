// Stand-in for EasyMobile's InAppPurchasing over Unity IAP (UnityEngine.Purchasing Product): an unpaid store.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace EasyMobile
{
    public enum IAPProductType { Consumable, NonConsumable, Subscription }

    /// <summary>A product of the catalogue as EasyMobile's settings list it.</summary>
    public class IAPProduct
    {
        public string Name;
        public string Id;
        public IAPProductType Type;
        public string Price;
        public string Description;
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
            new IAPProduct { Name = "royal", Id = "royal_weekly", Type = IAPProductType.Subscription, Price = "7.49 $", Description = "Royal subscription" }
        };

        /// <summary>Setting: whether the store has initialised.</summary>
        public static bool StoreReady = true;

        private static readonly Dictionary<string, DateTime> owned = new Dictionary<string, DateTime>();

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct, string> PurchaseFailed;

        public static bool IsInitialized() => StoreReady;

        public static IAPProduct[] GetAllIAPProducts() => Products.ToArray();

        public static IAPProduct GetIAPProductByName(string productName) => Products.Find(p => p.Name == productName);

        public static IAPProduct GetIAPProductById(string productId) => Products.Find(p => p.Id == productId);

        /// <summary>The store's product (null when not initialised or not in the catalogue).</summary>
        public static Product GetProduct(string productName)
        {
            IAPProduct p = GetIAPProductByName(productName);
            if (!StoreReady || p == null)
                return null;
            bool has = owned.ContainsKey(productName);
            return new Product(new ProductDefinition(p.Id, (ProductType)p.Type), new ProductMetadata(p.Price, p.Name, p.Description), has, has ? "receipt:" + p.Id : null);
        }

        public static void Purchase(string productName)
        {
            PurchaseFailed?.Invoke(GetIAPProductByName(productName), StoreReady ? "Payment declined" : "Store not initialized");
        }

        public static bool IsProductOwned(string productName) => owned.ContainsKey(productName);

        /// <summary>Null when the product has no receipt.</summary>
        public static SubscriptionInfo GetSubscriptionInfo(string productName)
        {
            return owned.TryGetValue(productName, out DateTime expiry) ? new SubscriptionInfo(GetIAPProductByName(productName).Id, expiry) : null;
        }

        /// <summary>Test hook: the store reports the product bought, expiring at expiry.</summary>
        public static void SetOwnedForTest(string productName, DateTime expiry) => owned[productName] = expiry;

        /// <summary>Test hook: nothing owned, store ready.</summary>
        public static void ResetForTest()
        {
            owned.Clear();
            StoreReady = true;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum Result { True, False, Unsupported }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, bool hasReceipt, string receipt)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.hasReceipt = hasReceipt;
            this.receipt = receipt;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool hasReceipt { get; }
        public string receipt { get; }
    }

    public class SubscriptionInfo
    {
        private readonly string productId;
        private readonly DateTime expireDate;

        public SubscriptionInfo(string productId, DateTime expireDate)
        {
            this.productId = productId;
            this.expireDate = expireDate;
        }

        public string getProductId() => productId;
        public DateTime getExpireDate() => expireDate;
        public Result isSubscribed() => expireDate > DateTime.Now ? Result.True : Result.False;
        public Result isExpired() => expireDate > DateTime.Now ? Result.False : Result.True;
    }
}
