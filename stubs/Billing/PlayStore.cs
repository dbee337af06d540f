// Stand-in for the store account behind the billing plug-in: the purchases not yet consumed, and payment. No payment is
// ever made here: a purchase succeeds only when a test's own call (PayNextPurchase) has paid for it, with the receipt
// and signature that test gives; nothing else makes a receipt.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Billing
{
    public static class PlayStore
    {
        static JsonObject s_Paid;
        static readonly Dictionary<string, JsonObject> s_Owned = new Dictionary<string, JsonObject>();

        /// <summary>Pays for the next purchase: it succeeds with this receipt (the purchase's original JSON) and signature.</summary>
        public static void PayNextPurchase(string originalJson, string signature)
        {
            s_Paid = new JsonObject { ["mOriginalJson"] = originalJson, ["mSignature"] = signature };
        }

        /// <summary>The owned, not yet consumed purchase of a product, or null.</summary>
        internal static JsonObject Owned(string sku)
        {
            return s_Owned.TryGetValue(sku, out var purchase) ? purchase : null;
        }

        /// <summary>The purchase if it was paid for, else null (unpaid).</summary>
        internal static JsonObject Buy(string sku, string developerPayload)
        {
            if (s_Paid == null) return null;
            var purchase = new JsonObject
            {
                ["mItemType"] = "inapp",
                ["mSku"] = sku,
                ["mPurchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["mPurchaseState"] = 0,
                ["mDeveloperPayload"] = developerPayload,
                ["mOriginalJson"] = s_Paid["mOriginalJson"].DeepClone(),
                ["mSignature"] = s_Paid["mSignature"].DeepClone(),
            };
            s_Paid = null;
            s_Owned[sku] = purchase;
            return purchase;
        }

        /// <summary>Consumes the owned purchase of a product; null if none is owned.</summary>
        internal static JsonObject Consume(string sku)
        {
            if (!s_Owned.TryGetValue(sku, out var purchase)) return null;
            s_Owned.Remove(sku);
            return purchase;
        }
    }
}
