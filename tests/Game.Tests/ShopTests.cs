/*
 * Exercises the diamond shop, the exchanges, the item shop, owned items and a billing sample in
 * the running game. Purchases are set up by calling PayNextPurchase by reflection before a buy;
 * without that call the store refuses it. ServeUserInfo supplies the balances the next user_info
 * reply returns. Several tests read private fields by reflection to check what the game sent or
 * kept. In these numbers the diamond balance shown is the served diamond value plus 50: 110 gives
 * 160, 90 gives 140 and 80 gives 130.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>The diamond shop and the store stand-in (job 23), coin and stamina exchange, the item shop, owned items and
/// their use (job 24), and the billing sample (job 26).</summary>
public class ShopTests
{
    /// <summary>
    /// The receipt and signature are compared exactly as written against what the game sends and
    /// what it keeps as pending.
    /// </summary>
    const string Receipt = "{\"orderId\":\"GPA.0001\",\"productId\":\"jp.co.game.diamond.tier1\",\"purchaseState\":0}";
    const string Signature = "c2lnbmVkIGJ5IHRoZSB0ZXN0";

    /// <summary>Pays the store stand-in for the next purchase, reached by name as the game reaches the billing plug-in.</summary>
    static void PayNextPurchase(string receipt, string signature)
    {
        // throwOnError true makes a missing billing assembly or type fail at once. The static
        // method is invoked with a null target.
        Type.GetType("Billing.PlayStore, Billing", true).GetMethod("PayNextPurchase").Invoke(null, new object[] { receipt, signature });
    }

    /// <summary>The user_info reply with some fields changed, as the server would answer after a purchase or exchange.</summary>
    static void ServeUserInfo(GameRun game, params (string field, int value)[] changes)
    {
        var json = File.ReadAllText(Path.Combine(game.ServerData, "user_info.json"));
        // Each pair rewrites every "field": digits match, so ("coin", 4000) turns "coin": 3000
        // into "coin": 4000. A field with no match leaves the JSON as it was.
        foreach (var (field, value) in changes)
            json = System.Text.RegularExpressions.Regex.Replace(json, "\"" + field + "\": \\d+", "\"" + field + "\": " + value);
        game.Serve("user_info", json);
    }

    /// <summary>The parameters a packet sent for one API.</summary>
    static IDictionary Sent(HTTPPacket packet, string api)
    {
        // The packet's private data field is keyed by API name, and each entry is that API's
        // parameter dictionary.
        var data = (IDictionary)typeof(HTTPPacket).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(packet);
        return (IDictionary)data[api];
    }

    /// <summary>
    /// Callers that need the shop itself call CreateFinishConfirmAge first. Without it the age
    /// question opens here instead of the shop.
    /// </summary>
    static PopupDiamondBuy OpenDiamondShop(GameRun game)
    {
        UIManager.OpenMenuBuyDiamond();
        game.Wait(1f);
        return Find<PopupDiamondBuy>();
    }

    /// <summary>
    /// With no age recorded, the shop first asks the age. After YES it lists the server's prices,
    /// and a buy with no payment set up is refused by the store.
    /// </summary>
    [Fact]
    public void TheDiamondShopAsksTheAgeListsTheServerPricesAndTheStoreRefusesAnUnpaidBuy()
    {
        using (var game = new GameRun())
        {
            game.Home();
            UIManager.OpenMenuBuyDiamond();
            game.Wait(1f);
            Assert.Equal("あなたのねんれいは20さいいじょうですか", Text(Find<PopupCommon>(), "m_MessageLabel"));
            Find<PopupCommon>().OnYES();
            game.Wait(3f);

            var shop = Find<PopupDiamondBuy>();
            var rows = Child(shop, "m_ScrollViewContent").Cast<Transform>().ToList();
            // Prices and diamond amounts are read row by row from NumberManager values: 120 for
            // 10, 600 for 50, 1200 for 100.
            Assert.Equal(new[] { 120, 600, 1200 }, rows.Select(r => r.Find("price/value").GetComponent<NumberManager>().Value));
            Assert.Equal(new[] { 10, 50, 100 }, rows.Select(r => r.Find("Diamonds/value").GetComponent<NumberManager>().Value));

            shop.OnBuy("0");
            game.Wait(3f);

            // The refused buy closes the shop, leaves no pending receipt and keeps the balance at
            // 150.
            Assert.Equal("エラー:6", Text(Find<PopupCommon>(), "m_TitleLable"));
            Assert.Equal("購入処理に失敗しました", Text(Find<PopupCommon>(), "m_MessageLabel"));
            Assert.Null(Find<PopupDiamondBuy>());
            Assert.Empty(AltaviaBillingManager.GetInstance().receiptCheck());
            Assert.Equal(150, UserDataManager.instance.Proxy.UserInfoData.diamondAll);
        }
    }

    [Fact]
    public void APaidBuySendsTheStoreReceiptAsPaymentGoogleAndShowsTheReloadedBalance()
    {
        using (var game = new GameRun())
        {
            game.Home();
            CryptographicProtection.CreateFinishConfirmAge();
            var shop = OpenDiamondShop(game);
            game.Wait(2f);

            PayNextPurchase(Receipt, Signature);
            ServeUserInfo(game, ("diamond", 110));
            shop.OnBuy("0");
            game.Wait(5f);

            // m_Packet is the shop's last request. Its payment_google parameters must carry the
            // receipt and signature unchanged.
            var packet = (HTTPPacket)typeof(PopupDiamondBuy).GetField("m_Packet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(shop);
            var sent = Sent(packet, "payment_google");
            Assert.Equal(Receipt, sent["receipt"]);
            Assert.Equal(Signature, sent["signature"]);

            var result = Find<PopupDiamondResult>();
            Assert.Equal("150", Text(result, "m_BeforeDiamond"));
            Assert.Equal("160", Text(result, "m_AfterDiamond"));
            Assert.Empty(AltaviaBillingManager.GetInstance().receiptCheck());
        }
    }

    /// <summary>
    /// The held diamond value is set to 199940. The buy must stop at the cap dialog before any
    /// purchase result exists.
    /// </summary>
    [Fact]
    public void ABuyThatWouldPassTheDiamondCapIsRefusedBeforeTheStoreIsAsked()
    {
        using (var game = new GameRun())
        {
            ServeUserInfo(game, ("diamond", 199940));
            game.Home();
            CryptographicProtection.CreateFinishConfirmAge();
            var shop = OpenDiamondShop(game);
            game.Wait(2f);
            shop.OnBuy("0");
            game.Wait(2f);

            Assert.Equal("タツノコイン所持上限", Text(Find<PopupCommon>(), "m_TitleLable"));
            Assert.Null(PurchaseManager.instance.m_PurchaseResult);
        }
    }

    /// <summary>
    /// The server fails the payment after the store has taken it. The receipt must stay pending,
    /// and be handed in when the shop is next opened.
    /// </summary>
    [Fact]
    public void APaidPurchaseTheServerDidNotTakeIsKeptAndReceivedOnTheNextVisit()
    {
        using (var game = new GameRun())
        {
            game.Home();
            CryptographicProtection.CreateFinishConfirmAge();
            var shop = OpenDiamondShop(game);
            game.Wait(2f);

            PayNextPurchase(Receipt, Signature);
            game.Serve("payment_google", "{\"error_code\": 50001, \"retry\": 2, \"api_return\": {}}");
            shop.OnBuy("0");
            game.Wait(3f);
            Assert.Equal("エラーが発生しました\n(エラーコード:50001)", Text(Find<PopupCommon>(), "m_MessageLabel"));
            Find<PopupCommon>().OnOK();
            game.Wait(3f);
            Assert.Null(Find<PopupDiamondBuy>());
            // Exactly one receipt is pending, and it carries the signature that was paid with.
            Assert.Equal(Signature, AltaviaBillingManager.GetInstance().receiptCheck().Single().getSignatureAndroid());

            game.Serve("payment_google", "{\"api_return\": {}}");
            ServeUserInfo(game, ("diamond", 110));
            OpenDiamondShop(game);
            game.Wait(2f);
            // Reopening the shop finds the pending receipt and offers to receive it before
            // anything else.
            Assert.Equal("タツノコイン受け取り", Text(Find<PopupCommon>(), "m_TitleLable"));
            Find<PopupCommon>().OnOK();
            game.Wait(5f);

            Assert.Equal("タツノコインの受け取りが完了しました", Text(Find<PopupBuyComplete>(), "m_Message"));
            // After the receipt is received, nothing is pending and the balance rises from 150 to
            // 160.
            Assert.Empty(AltaviaBillingManager.GetInstance().receiptCheck());
            Assert.Equal(160, UserDataManager.instance.Proxy.UserInfoData.diamondAll);
        }
    }

    /// <summary>
    /// Exchanges coins and diamonds through the confirm popup: first a refused request, then one
    /// that succeeds.
    /// </summary>
    [Fact]
    public void CoinsAreExchangedForDiamonds()
    {
        using (var game = new GameRun())
        {
            game.Home();
            UIManager.ShowPopup("PopupCoinExchange", new Dictionary<string, object>());
            game.Wait(2f);
            // the currency overlay shows the balances
            Assert.Equal(new[] { 3000, 150 }, All<StatusUpdater>().Select(s => s.GetComponentInChildren<NumberManager>().Value));
            // The balances after the exchange are served ahead of the request, because the result
            // reads them from the next user_info reply.
            ServeUserInfo(game, ("diamond", 90), ("coin", 4000));
            Find<PopupCoinExchange>().CheckDiamond("0");
            game.Wait(1f);
            var confirm = Find<PopupCoinExchangeConfirm>();

            // a refused exchange shows the server's error and gives the buttons back, with no result
            game.Serve("payment_coin", "{\"retry\":2,\"error_code\":20001,\"api_return\":{}}");
            confirm.OnYES();
            Assert.True(Shown<PopupCommon>());
            Click("PopupCommon.OnOK");
            game.Wait(2f);
            // After the refusal the YES button is enabled again and no result is shown, so the
            // same confirm popup can retry.
            Assert.True(((EffectButton)Field(confirm, "m_BtnYes")).enabled);
            Assert.False(confirm.m_Result.gameObject.activeSelf);

            game.Serve("payment_coin", "{}");
            confirm.OnYES();
            game.Wait(3f);

            // The result pairs the balances before the exchange (3,000 coins, 150 diamonds) with
            // the ones just served (4,000 coins, 140 diamonds).
            Assert.Equal("3,000", Text(confirm.m_Result, "m_BeforeCoin"));
            Assert.Equal("4,000", Text(confirm.m_Result, "m_AfterCoin"));
            Assert.Equal("150", Text(confirm.m_Result, "m_BeforeDiamond"));
            Assert.Equal("140", Text(confirm.m_Result, "m_AfterDiamond"));
            Assert.True(confirm.m_Result.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Option "2" costs more diamonds than the player holds. Instead of a confirm popup, a shortage
    /// popup offers the diamond shop.
    /// </summary>
    [Fact]
    public void AnExchangeCostingMoreDiamondsThanHeldOffersTheDiamondShopInstead()
    {
        using (var game = new GameRun())
        {
            game.Home();
            CryptographicProtection.CreateFinishConfirmAge();
            UIManager.ShowPopup("PopupCoinExchange", new Dictionary<string, object>());
            game.Wait(2f);
            Find<PopupCoinExchange>().CheckDiamond("2");
            game.Wait(1f);

            Assert.Null(Find<PopupCoinExchangeConfirm>());
            Find<PopupShortageDiamond>().OnYES();
            game.Wait(3f);
            // The shop opens directly, with no age question, because the age was recorded first.
            Assert.NotNull(Find<PopupDiamondBuy>());
        }
    }

    /// <summary>
    /// Recovers stamina for diamonds: a refused recovery first, then one that succeeds, with
    /// stamina going from 20/30 to 30.
    /// </summary>
    [Fact]
    public void StaminaIsRecoveredWithDiamonds()
    {
        using (var game = new GameRun())
        {
            game.Home();
            UIManager.OpenMenuExchangeHeart();
            game.Wait(2f);
            // the header's stamina shown over the popup
            Assert.Contains(All<StatusUpdater>(), s => s.GetComponents<UnityEngine.UI.Text>().Any(t => t.text == "20/30"));
            ServeUserInfo(game, ("diamond", 80), ("heart", 30));
            Find<PopupHeartsExchange>().CheckDiamond("0");
            game.Wait(1f);
            var confirm = Find<PopupHeartExchangeConfirm>();

            // a refused recovery shows the server's error, not a result
            game.Serve("user_recovery", "{\"retry\":2,\"error_code\":20001,\"api_return\":{}}");
            confirm.OnYES();
            Assert.True(Shown<PopupCommon>());
            Click("PopupCommon.OnOK");
            game.Wait(2f);
            // A refused recovery leaves the result hidden, so the next YES starts from the same
            // popup.
            Assert.False(confirm.m_Result.gameObject.activeSelf);

            game.Serve("user_recovery", "{}");
            confirm.OnYES();
            game.Wait(3f);

            Assert.Equal("20", Text(confirm.m_Result, "m_BeforeHeart"));
            Assert.Equal("30", Text(confirm.m_Result, "m_AfterHeart"));
            // The diamond value after recovery is the served 80 plus 50.
            Assert.Equal("130", Text(confirm.m_Result, "m_AfterDiamond"));
        }
    }

    /// <summary>
    /// Lists the shop's three items with their remaining counts. A buy then reloads the list from
    /// the next shop_list reply.
    /// </summary>
    [Fact]
    public void TheItemShopListsItsItemsAndABuyReloadsTheList()
    {
        using (var game = new GameRun())
        {
            game.Home();
            SceneDirector.instance.NextScene(Scenes.ITEMSHOP);
            game.Wait(5f);
            var nodes = All<ShopItemNode>();
            Assert.Equal(new[] { "経験値の書", "スキルの書", "アカネの欠片" }, nodes.Select(n => Text(n, "_nameText")));
            Assert.Equal(new[] { "5/5", "0/3", "1/1" }, nodes.Select(n => Text(n, "_remainText")));

            // The Replace changes only the entry with "buy": 0, "remain": 5 written exactly so,
            // which gives 4 left after the buy.
            game.Serve("shop_list", File.ReadAllText(Path.Combine(game.ServerData, "shop_list.json")).Replace("\"buy\": 0, \"remain\": 5", "\"buy\": 1, \"remain\": 4"));
            nodes[0].OnClickPurchase();
            game.Wait(1f);
            Find<PopupPurchaseItem>().OnClickPurchase();
            game.Wait(5f);

            Assert.NotNull(Find<PopupPurchaseItemSuccess>());
            // The first node is read again after the buy because the list is rebuilt.
            Assert.Equal("4/5", Text(All<ShopItemNode>()[0], "_remainText"));
        }
    }

    /// <summary>Ten items as the power-up list lays them out (an exp item, a skill item, eight not in use) and an exp table to level 30.</summary>
    static void ItemMasters(GameRun game)
    {
        var items = new List<string>
        {
            "{\"id\":1,\"name\":\"経験値の書\",\"description\":\"経験値が100上がる\",\"type\":0,\"effect_value_1\":100,\"enabled\":1,\"limit\":99}",
            "{\"id\":2,\"name\":\"スキルの書\",\"description\":\"スキル経験値が50上がる\",\"type\":1,\"effect_value_1\":50,\"enabled\":1,\"limit\":99}",
        };
        // Items 3 to 10 are disabled filler of type 2 that fills the power-up layout.
        for (int id = 3; id <= 10; id++)
            items.Add("{\"id\":" + id + ",\"name\":\"item" + id + "\",\"description\":\"\",\"type\":2,\"effect_value_1\":0,\"enabled\":0,\"limit\":99}");
        // The files are written before the home screen loads, so the game reads these masters
        // instead of the default ones.
        game.Write("StreamingAssets/AssetBundles/master_data/mst_item.json", "[" + string.Join(",", items) + "]");
        // Each level's exp is (lv - 1) * 80 for levels 1 to 50. For example, level 1 needs 0,
        // level 3 needs 160 and level 30 needs 2320.
        game.Write("StreamingAssets/AssetBundles/master_data/mst_exp_character.json",
            "[" + string.Join(",", Enumerable.Range(1, 50).Select(lv => "{\"lv\":" + lv + ",\"exp\":" + (lv - 1) * 80 + ",\"rarity\":1}")) + "]");
    }

    /// <summary>
    /// Lists the owned items, then uses one exp book on character 1, and then two on character 3.
    /// Each use shows that character's effect.
    /// </summary>
    [Fact]
    public void OwnedItemsAreListedAndAnExpItemIsUsedOnACharacter()
    {
        using (var game = new GameRun())
        {
            ItemMasters(game);
            game.Home();
            SceneDirector.instance.NextScene(Scenes.ITEMLIST);
            game.Wait(5f);
            var nodes = All<ItemNode>();
            // Only the two enabled items are listed, at 5 and 3 held.
            Assert.Equal(new[] { "経験値の書", "スキルの書" }, nodes.Select(n => Text(n, "_nameText")));
            Assert.Equal(new[] { "x5", "x3" }, nodes.Select(n => Text(n, "_numText")));

            // The reply raises character 1 from 100 to 200 exp with one level-up. The effect popup
            // and the stored result read these values.
            game.Serve("use_exp_item", "{\"api_return\": {\"chara_id\": 1, \"lv\": 3, \"exp\": 200, \"pre_exp\": 100, \"lvup\": 1, \"lvmax\": 0, " +
                "\"evolution\": 0, \"skill_lv\": 1, \"skill_exp\": 0, \"skill_pre_exp\": 0, \"skill_lvup\": 0, \"skill_lvmax\": 0}}");
            UIManager.ShowPopup("PopupItemList", new Dictionary<string, object> { { "char", 1 }, { "evo", 0 } });
            game.Wait(2f);
            Find<PopupItemList>().OnClickItem(0);
            game.Wait(1f);
            var detail = Find<PopupItemDetail>();
            Assert.Equal("経験値の書", Text(detail, "m_TextNameItem1"));
            // Using one of five books leaves 4 in the after count.
            Assert.Equal("4", Text(detail, "m_TextNumItemAfter"));
            detail.OnClickOK();
            game.Wait(5f);

            Assert.Equal("アカネ", Text(Find<GachaResultEffectManager>(), "_textName"));
            Assert.Equal(200, UserDataManager.instance.Proxy.DataResultUseExpItem.exp);
            // The owned item data is cleared after a use, so it is loaded again when next needed.
            Assert.Null(UserDataManager.instance.Proxy.UserItem);

            // two books on a rarity-3 character (ミドリ): her level-up effect
            UIManager.ShowPopup("PopupItemList", new Dictionary<string, object> { { "char", 3 }, { "evo", 0 } });
            game.Wait(2f);
            Find<PopupItemList>().OnClickItem(0);
            game.Wait(1f);
            detail = Find<PopupItemDetail>();
            // Plus raises the use to two books, and the after count shows 3.
            detail.OnClickPlus();
            Assert.Equal("3", Text(detail, "m_TextNumItemAfter"));
            detail.OnClickOK();
            game.Wait(5f);
            Assert.Single(All<GachaResultEffectManager>(), e => Text(e, "_textName") == "ミドリ");
            // No line of the log may start with Exception. This catches a failure inside the
            // level-up effect that the screen would not show.
            Assert.DoesNotContain(game.Log, l => l.StartsWith("Exception"));
        }
    }

    /// <summary>
    /// Runs the billing sample's calls in order: init twice, a buy refused for lack of payment, a
    /// paid buy, then a product query that consumes the purchase.
    /// </summary>
    [Fact]
    public void TheBillingSampleInitsTwiceQueriesBuysAndConsumesAgainstTheStore()
    {
        using (var game = new GameRun())
        {
            game.Start("BillingSample PurchaseManager");
            var sample = Sample.GetInstance();
            sample.billingStart(true, "KEY");
            game.Wait(1f);
            Assert.Contains("Log: 課金init処理成功しました", game.Log);
            Assert.Contains("Log: アイテム情報取得処理成功しました", game.Log);
            // The second init with the same key must not break the later buy and consume.
            sample.billingStart(true, "KEY");
            game.Wait(1f);

            sample.itemPurchase("jp.co.bririrel.billing.test.tier1");
            game.Wait(1f);
            // With no payment set up, the store's refusal text is written to the log.
            Assert.Contains(game.Log, l => l.Contains("no payment was made"));

            PayNextPurchase("{\"productId\":\"jp.co.bririrel.billing.test.tier1\"}", Signature);
            sample.itemPurchase("jp.co.bririrel.billing.test.tier1");
            game.Wait(1f);
            Assert.Contains("Log: アイテム購入処理成功しました", game.Log);

            // Querying the product after the paid buy leads to it being consumed, as the log line
            // shows.
            sample.getProductList(new List<string> { "jp.co.bririrel.billing.test.tier1" });
            game.Wait(1f);
            Assert.Contains("Log: アイテム消費処理成功しました", game.Log);
        }
    }
}
