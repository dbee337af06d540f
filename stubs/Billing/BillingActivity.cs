// Stand-in for the billing plug-in's methods on the Android activity (the Java side AltaviaAndroidBillingManager calls
// through AndroidJavaObject): setDebug, init, getItemInformation(Async), itemPurchase, consumeAsync. Answers come back
// as the plug-in sends them, JSON through UnitySendMessage to the GameObject named in init: {"result":{mResponse,mMessage},
// "purchase":{...}, "inventory":{"mSkuMap":{...},"mPurchaseMap":{...}}} (response codes as Google Play billing's).
// The store behind it (PlayStore) takes no payment: every purchase is refused unless a test's own call has paid it.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.unity3d.player;

namespace Billing
{
    public sealed class BillingActivity
    {
        const int RESULT_OK = 0;
        const int RESULT_ERROR = 6;
        const int RESULT_ITEM_ALREADY_OWNED = 7;
        const int RESULT_ITEM_NOT_OWNED = 8;

        string m_GameObjectName;

        /// <summary>Turns the plug-in's logging on or off; nothing to log here.</summary>
        public void setDebug(bool debugFlag)
        {
        }

        /// <summary>Sets up billing and answers onInitResult; the public key is only kept by the plug-in, as the real one does.</summary>
        public void init(string base64EncodedPublicKey, string gameObjectName)
        {
            m_GameObjectName = gameObjectName;
            Send("onInitResult", Reply(RESULT_OK, "Setup successful. (response: 0:OK)"));
        }

        /// <summary>The store's answer for the given product ids: each id, and the purchases of them not yet consumed.</summary>
        public string getItemInformation(string idListJson)
        {
            var reply = Reply(RESULT_OK, "Inventory refresh successful. (response: 0:OK)");
            var skus = new JsonObject();
            var purchases = new JsonObject();
            foreach (var sku in JsonSerializer.Deserialize<List<string>>(idListJson))
            {
                skus[sku] = new JsonObject { ["mItemType"] = "inapp", ["mSku"] = sku, ["mType"] = "inapp" };
                var owned = PlayStore.Owned(sku);
                if (owned != null) purchases[sku] = owned.DeepClone();
            }
            reply["inventory"] = new JsonObject { ["mSkuMap"] = skus, ["mPurchaseMap"] = purchases };
            return reply.ToJsonString();
        }

        public void getItemInformationAsync(string idListJson)
        {
            Send("onGetItemInformationAsyncResult", JsonNode.Parse(getItemInformation(idListJson)).AsObject());
        }

        /// <summary>Buys a product: refused as unpaid unless a test has paid for it (PlayStore.PayNextPurchase).</summary>
        public void itemPurchase(string sku, string developerPayload)
        {
            if (PlayStore.Owned(sku) != null)
            {
                Send("onItemPurchaseResult", Reply(RESULT_ITEM_ALREADY_OWNED, "Unable to buy item (response: 7:Item Already Owned)"));
                return;
            }
            JsonObject purchase = PlayStore.Buy(sku, developerPayload);
            if (purchase == null)
            {
                Send("onItemPurchaseResult", Reply(RESULT_ERROR, "Unable to buy item: no payment was made (response: 6:Error)"));
                return;
            }
            var reply = Reply(RESULT_OK, "Success (response: 0:OK)");
            reply["purchase"] = purchase.DeepClone();
            Send("onItemPurchaseResult", reply);
        }

        public void consumeAsync(string sku)
        {
            JsonObject purchase = PlayStore.Consume(sku);
            if (purchase == null)
            {
                Send("onConsumeAsyncResult", Reply(RESULT_ITEM_NOT_OWNED, "Error consuming sku " + sku + " (response: 8:Item not owned)"));
                return;
            }
            var reply = Reply(RESULT_OK, "Successful consume of sku " + sku + " (response: 0:OK)");
            reply["purchase"] = purchase;
            Send("onConsumeAsyncResult", reply);
        }

        static JsonObject Reply(int response, string message)
        {
            return new JsonObject { ["result"] = new JsonObject { ["mResponse"] = response, ["mMessage"] = message } };
        }

        void Send(string method, JsonObject reply)
        {
            UnityPlayer.UnitySendMessage(m_GameObjectName, method, reply.ToJsonString());
        }
    }
}
