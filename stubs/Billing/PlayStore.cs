// Stand-in for the store account behind the billing plug-in: the purchases not yet consumed (kept, as the store keeps them,
// in PlayStore.json in the player's persistent folder), and payment. No payment is ever made here: a purchase succeeds
// only when a test's own call (PayNextPurchase) has paid for it, with the receipt and signature that test gives; nothing
// else makes a receipt. A payment not used is dropped when the engine resets (the next test).
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Billing
{
    public static class PlayStore
    {
        static JsonObject s_Paid;
        static string OwnedPath { get { return Path.Combine(Application.persistentDataPath, "PlayStore.json"); } }

        static PlayStore() { Engine.Resetting += () => s_Paid = null; }

        static JsonObject LoadOwned() { return File.Exists(OwnedPath) ? JsonNode.Parse(File.ReadAllText(OwnedPath)).AsObject() : new JsonObject(); }

        /// <summary>Pays for the next purchase: it succeeds with this receipt (the purchase's original JSON) and signature.</summary>
        public static void PayNextPurchase(string originalJson, string signature)
        {
            s_Paid = new JsonObject { ["mOriginalJson"] = originalJson, ["mSignature"] = signature };
        }

        /// <summary>The owned, not yet consumed purchase of a product, or null.</summary>
        internal static JsonObject Owned(string sku)
        {
            return LoadOwned()[sku]?.AsObject();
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
            var owned = LoadOwned();
            owned[sku] = purchase;
            File.WriteAllText(OwnedPath, owned.ToJsonString());
            return purchase;
        }

        /// <summary>Consumes the owned purchase of a product; null if none is owned.</summary>
        internal static JsonObject Consume(string sku)
        {
            var owned = LoadOwned();
            if (!owned.TryGetPropertyValue(sku, out var purchase)) return null;
            owned.Remove(sku);
            File.WriteAllText(OwnedPath, owned.ToJsonString());
            return purchase.AsObject();
        }
    }
}
