using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The gacha (job 16): list and tabs, draws with their confirmations and shortages, the capsule animation,
/// results, gifts and history, on the server stand-in's default gacha data unless a test serves its own
/// (the user has 150 diamonds, 30 event points and one ticket for group 2; group 5 has ended).</summary>
public class GachaTests
{
    const int Point = 0, Diamond = 2, Diamond10 = 3, Ticket = 6;

    /// <summary>Starts the game as a user who has finished the tutorial and opens the gacha from the home screen.</summary>
    static void OpenGacha(GameRun game)
    {
        CryptographicProtection.CreateUser("1", "A1B2C3D4", "");
        game.Start(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "scenes.txt")));
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Main>() != null, 60f));
        game.Wait(5f);
        Click("Main.OnGacha");
        WaitForScene<Gacha>();
    }

    /// <summary>Runs until the scene carrying T is loaded, then gives it a few seconds to fetch what it shows.</summary>
    static void WaitForScene<T>() where T : Component
    {
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 30f));
        Engine.Run(5f);
    }

    static void Click(string handler)
    {
        Assert.Equal("ok", Player.Command("click " + handler));
    }

    /// <summary>The list item of a gacha group (items are named after their group_id).</summary>
    static ItemGacha Group(int groupId)
    {
        return Gacha.instance.GetComponentsInChildren<ItemGacha>(true).Single(i => i.name == groupId.ToString());
    }

    /// <summary>The part of a screen held in its serialized field of that name (or a child of that name).</summary>
    static T Part<T>(Component owner, string name) where T : Component
    {
        return owner.GetComponentsInChildren<T>(true).First(c => c.name == name);
    }

    /// <summary>Taps one of a list item's payment buttons (_buttons: Point, Point10, Diamond, Diamond10, Coin, Coin10, Ticket, Ticket10).</summary>
    static void Tap(ItemGacha item, int button)
    {
        Part<EffectButton>(item, "_buttons" + button).OnPointerClick(null);
    }

    static string TextOf<T>(string field) where T : Component
    {
        return Part<Text>(UnityEngine.Object.FindObjectOfType<T>(), field).text;
    }

    [Fact]
    public void DrawingWithEnoughDiamondsPlaysTheCapsuleThenShowsTheResultAndItsGift()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            Click("Gacha.OnButtonClickEvent");
            Assert.True(Group(4).gameObject.activeInHierarchy);
            Assert.False(Group(1).gameObject.activeInHierarchy);
            Click("Gacha.OnButtonClickNormal");
            Assert.False(Group(4).gameObject.activeInHierarchy);
            Assert.True(Group(1).gameObject.activeInHierarchy);

            Tap(Group(1), Diamond);
            Assert.Equal("スターコインを50個消費してガチャを引きますか？\n＜所持スターコイン＞\n150個", TextOf<PopupCommon>("m_MessageLabel"));
            Click("PopupCommon.OnYES");
            WaitForScene<GachaEffect>();

            Click("GachaEffect.OnButtonClickPlay");
            // a tap on the screen ends the capsule animation
            Part<PointerEventBridge>(UnityEngine.Object.FindObjectOfType<GachaEffect>(), "_pointerEventBridge").OnPointerClick(null);
            WaitForScene<GachaResultHandler>();

            // the new character's capsule opens at its animation event, then the character's effect plays
            var capsule = UnityEngine.Object.FindObjectOfType<ItemGachaResult>();
            Assert.Equal("Character/Thumbnail/4", Part<Image>(capsule, "_image").sprite.name);
            capsule.GachaAnimationEvent(0);
            game.Wait(1f);
            Assert.Equal(Color.white, Part<EffectButton>(UnityEngine.Object.FindObjectOfType<GachaResultHandler>(), "_buttonOk").GetComponent<Image>().color);

            Click("GachaResultHandler.OnButtonClickOk");
            game.Wait(0.5f);
            Assert.Equal("ゴーゴーメダルをGET！", TextOf<PopupGachaGift>("txtGetItem"));
            Assert.Equal("x 500", TextOf<PopupGachaGift>("txtCount"));
            Click("PopupGachaGift.OnClick_OK");
            WaitForScene<Gacha>();
        }
    }

    [Fact]
    public void EachGachaShowsItsBannerFromTheServer()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            Assert.Equal(GlobalSettings.SERVER_URL + "button_gacha_4_2.png", Part<Image>(Group(4), "_imageBanner").sprite.name);
        }
    }

    [Fact]
    public void TheTutorialGachaGoesOnToTheHomeAndTheTutorialFinishes()
    {
        using (var game = new GameRun())
        {
            game.Serve("user_tutorial", "{\"api_return\":{\"step\":" + (int)TutorialHandler.TUTORIAL_STEP.GACHA + ",\"sub_step\":0}}");
            CryptographicProtection.CreateUser("1", "A1B2C3D4", "");
            game.Start(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "scenes.txt")));
            WaitForScene<GachaEffect>();
            Click("GachaEffect.OnButtonClickPlay");
            Click("PointerEventBridge.OnPointerClick");
            WaitForScene<GachaResultHandler>();
            Click("ItemGachaResult.GachaAnimationEvent 0");
            game.Wait(1f);
            Click("GachaResultHandler.OnButtonClickOk");
            Click("PopupTutorial.OnClick_OK");
            WaitForScene<Main>();
            // the home's balloons, each closed in turn, finish the tutorial
            Assert.True(Engine.RunUntil(() => Player.Command("click PopupTutorial.OnClick_OK") != null && UserDataManager.instance.TutorialSystem.IsTutorialDone, 30f));
        }
    }

    [Fact]
    public void TooFewDiamondsOfferTheDiamondShop()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            Tap(Group(1), Diamond10);
            Assert.Equal("スターコインが不足しております。\nスターコインを購入しますか？", TextOf<PopupShortageDiamond>("_textMessage"));
            Assert.Null(UnityEngine.Object.FindObjectOfType<PopupCommon>());
        }
    }

    [Fact]
    public void TheTicketCountIsCheckedAgainstTheTicketsTheGachaTakes()
    {
        using (var game = new GameRun())
        {
            game.Serve("gasha_list", "{\"api_return\":[{\"id\":201,\"group_id\":2,\"name\":\"チケットガチャ\",\"num\":1,\"payment_id\":1004,\"payment_num\":2,"
                + "\"pickup\":1,\"pickup_id_list\":[{\"chara_id\":3}],\"event_id\":0,\"enabled\":1,\"from_date\":\"2020-01-01 00:00:00\",\"to_date\":\"2099-12-31 23:59:59\"}]}");
            OpenGacha(game);
            Tap(Group(2), Ticket);
            Assert.Equal("チケット不足", TextOf<PopupCommon>("m_TitleLable"));
            Assert.Equal("チケットを2枚消費してガチャを引きますか？\n＜所持チケット＞\n1枚", TextOf<PopupCommon>("m_MessageLabel"));
        }
    }

    [Fact]
    public void TheEventPointBalanceComesFromTheServer()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            Assert.Equal("30", Part<Text>(Group(4), "_textEventPoint").text);
            Tap(Group(4), Point);
            Assert.Equal("イベントポイントが不足しています\n＜所持イベントポイント＞\n30Pt", TextOf<PopupCommon>("m_MessageLabel"));
        }
    }

    [Fact]
    public void EnoughEventPointsAskForConfirmation()
    {
        using (var game = new GameRun())
        {
            game.Serve("event_point", "{\"api_return\":{\"game_id\":100,\"event_point\":150,\"total_point\":150}}");
            OpenGacha(game);
            Tap(Group(4), Point);
            Assert.Equal("イベントガチャ", TextOf<PopupCommon>("m_TitleLable"));
            Assert.Equal("イベントポイントを100Pt消費してガチャを引きますか？\n＜所持イベントポイント＞\n150Pt", TextOf<PopupCommon>("m_MessageLabel"));
        }
    }

    [Fact]
    public void AnEndedGachaIsRefusedAndTheListReloads()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            var before = Gacha.instance;
            Tap(Group(5), Diamond);
            Assert.Equal("ガチャ購入エラー", TextOf<PopupCommon>("m_TitleLable"));
            Click("PopupCommon.OnOK");
            Assert.True(Engine.RunUntil(() => Gacha.instance != null && Gacha.instance != before, 30f));
            Assert.Null(UnityEngine.Object.FindObjectOfType<GachaEffect>());
        }
    }

    [Fact]
    public void TheHistoryListsEachItemDrawn()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            Click("UIManager.ViewHistory GACHA");
            game.Wait(3f);
            var popup = UnityEngine.Object.FindObjectOfType<PopupHistory>();
            Assert.Equal("ガチャ購入履歴", Part<Text>(popup, "m_TxtTitle").text);
            var row = Part<Transform>(popup, "101_0");
            Assert.Equal("2026/01/02\n12:00:00", Part<Text>(row, "txtTime").text);
            Assert.Equal("スターコインガチャ(1連)\nキイロx1 獲得！", Part<Text>(row, "txtComment").text);
            Assert.False(Part<Text>(popup, "_textEmpty").gameObject.activeInHierarchy);
        }
    }
}
