using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>The gacha (job 16): list and tabs, draws with their confirmations and shortages, the capsule animation,
/// results, gifts and history; the tutorial's first gacha, home balloons and finish (job 14); on the server stand-in's
/// default gacha data unless a test serves its own (the user has 150 diamonds, 30 event points and one ticket for group 2; group 5 has ended).</summary>
public class GachaTests
{
    /// <summary>
    /// Indexes into an item's _buttons, in the order listed at Tap. Point10 and the coin buttons
    /// sit between them, so shifting a value taps a different payment.
    /// </summary>
    const int Point = 0, Diamond = 2, Diamond10 = 3, Ticket = 6;

    /// <summary>Starts the game as a user who has finished the tutorial and opens the gacha from the home screen.</summary>
    static void OpenGacha(GameRun game)
    {
        game.Home();
        Click("Main.OnGacha");
        WaitForScene<Gacha>(game);
    }

    /// <summary>Runs until the scene carrying T is loaded, then gives it a few seconds to fetch what it shows.</summary>
    static void WaitForScene<T>(GameRun game) where T : Component
    {
        Assert.True(Shown<T>(30f));
        // Assertions on text made right after the scene appears would otherwise see the scene
        // before its data has been fetched.
        game.Wait(5f);
    }

    /// <summary>The list item of a gacha group (items are named after their group_id).</summary>
    static ItemGacha Group(int groupId)
    {
        // Inactive items are included so an item hidden by the other tab is still found. Single
        // throws if no item, or more than one, carries the name.
        return Gacha.instance.GetComponentsInChildren<ItemGacha>(true).Single(i => i.name == groupId.ToString());
    }

    /// <summary>Taps one of a list item's payment buttons (_buttons: Point, Point10, Diamond, Diamond10, Coin, Coin10, Ticket, Ticket10).</summary>
    static void Tap(ItemGacha item, int button)
    {
        ((EffectButton[])Field(item, "_buttons"))[button].OnPointerClick(null);
    }

    [Fact]
    public void DrawingWithEnoughDiamondsPlaysTheCapsuleThenShowsTheResultAndItsGift()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            // The event tab shows group 4 and hides group 1. The normal tab does the reverse.
            Click("Gacha.OnButtonClickEvent");
            Assert.True(Group(4).gameObject.activeInHierarchy);
            Assert.False(Group(1).gameObject.activeInHierarchy);
            Click("Gacha.OnButtonClickNormal");
            Assert.False(Group(4).gameObject.activeInHierarchy);
            Assert.True(Group(1).gameObject.activeInHierarchy);

            Tap(Group(1), Diamond);
            // The confirmation shows the balance before the draw: 150 held, 50 to be spent.
            Assert.Equal("スターコインを50個消費してガチャを引きますか？\n＜所持スターコイン＞\n150個", Text(Find<PopupCommon>(), "m_MessageLabel"));
            Click("PopupCommon.OnYES");
            WaitForScene<GachaEffect>(game);

            Click("GachaEffect.OnButtonClickPlay");
            // a tap on the screen ends the capsule animation
            Child(Find<GachaEffect>(), "_pointerEventBridge").GetComponent<PointerEventBridge>().OnPointerClick(null);
            WaitForScene<GachaResultHandler>(game);

            // the new character's capsule opens at its animation event, then the character's effect plays
            var capsule = Find<ItemGachaResult>();
            Assert.Equal("Character/Thumbnail/4", Child(capsule, "_image").GetComponent<Image>().sprite.name);
            // The capsule's animation event is raised by hand with index 0, then the character's
            // effect is given a second to play.
            capsule.GachaAnimationEvent(0);
            game.Wait(1f);
            // The OK button turns white only once the result effect has run.
            Assert.Equal(Color.white, Child(Find<GachaResultHandler>(), "_buttonOk").GetComponent<Image>().color);

            Click("GachaResultHandler.OnButtonClickOk");
            game.Wait(0.5f);
            Assert.Equal("ゴーゴーメダルをGET！", Text(Find<PopupGachaGift>(), "txtGetItem"));
            Assert.Equal("x 500", Text(Find<PopupGachaGift>(), "txtCount"));
            Click("PopupGachaGift.OnClick_OK");
            WaitForScene<Gacha>(game);
        }
    }

    [Fact]
    public void EachGachaShowsItsBannerFromTheServer()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            // The sprite is named after the URL it was loaded from, so this checks both the file
            // and that it came from the server.
            Assert.Equal(GlobalSettings.SERVER_URL + "button_gacha_4_2.png", Child(Group(4), "_imageBanner").GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void TheTutorialGachaGoesOnToTheHomeAndTheTutorialFinishes()
    {
        using (var game = new GameRun())
        {
            // With the tutorial step at GACHA, the start goes straight to the gacha effect instead
            // of the home.
            game.Serve("user_tutorial", "{\"api_return\":{\"step\":" + (int)TutorialHandler.TUTORIAL_STEP.GACHA + ",\"sub_step\":0}}");
            CryptographicProtection.CreateUser("1", "A1B2C3D4", "M1");
            game.Start(SceneList);
            WaitForScene<GachaEffect>(game);
            Click("GachaEffect.OnButtonClickPlay");
            Click("PointerEventBridge.OnPointerClick");
            WaitForScene<GachaResultHandler>(game);
            Click("ItemGachaResult.GachaAnimationEvent 0");
            game.Wait(1f);
            Click("GachaResultHandler.OnButtonClickOk");
            Click("PopupTutorial.OnClick_OK");
            Assert.True(Shown<Main>(30f));
            // Reaching the home does not finish the tutorial; the balloons below do.
            Assert.False(UserDataManager.instance.TutorialSystem.IsTutorialDone);

            // the home's balloons (the sequence of the Tutorial_Main prefab), closed in turn, finish the tutorial
            Assert.True(Shown<TutorialSequence>(30f));
            Assert.True(Engine.RunUntil(() => Find<PopupTutorial>() != null && Active(Find<PopupTutorial>(), "pt1"), 30f));
            // The click is part of the condition so it repeats on every poll, closing one balloon
            // after another until the flag turns.
            Assert.True(Engine.RunUntil(() => Player.Command("click PopupTutorial.OnClick_OK") != null && UserDataManager.instance.TutorialSystem.IsTutorialDone, 30f));
            Assert.True(Gone<TutorialSequence>());
        }
    }

    [Fact]
    public void TooFewDiamondsOfferTheDiamondShop()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            // A ten-draw costs more than the 150 diamonds held, so the shop offer appears in place
            // of any confirmation.
            Tap(Group(1), Diamond10);
            Assert.Equal("スターコインが不足しております。\nスターコインを購入しますか？", Text(Find<PopupShortageDiamond>(), "_textMessage"));
            Assert.Null(Find<PopupCommon>());
        }
    }

    [Fact]
    public void TheTicketCountIsCheckedAgainstTheTicketsTheGachaTakes()
    {
        using (var game = new GameRun())
        {
            // This gacha takes 2 tickets while the user holds 1. Its date range keeps it open
            // while the test runs.
            game.Serve("gasha_list", "{\"api_return\":[{\"id\":201,\"group_id\":2,\"name\":\"チケットガチャ\",\"num\":1,\"payment_id\":1004,\"payment_num\":2,"
                + "\"pickup\":1,\"pickup_id_list\":[{\"chara_id\":3}],\"event_id\":0,\"enabled\":1,\"from_date\":\"2020-01-01 00:00:00\",\"to_date\":\"2099-12-31 23:59:59\"}]}");
            OpenGacha(game);
            Tap(Group(2), Ticket);
            Assert.Equal("チケット不足", Text(Find<PopupCommon>(), "m_TitleLable"));
            // The shortage popup keeps the confirmation wording but shows both the 2 needed and
            // the 1 held.
            Assert.Equal("チケットを2枚消費してガチャを引きますか？\n＜所持チケット＞\n1枚", Text(Find<PopupCommon>(), "m_MessageLabel"));
        }
    }

    [Fact]
    public void TheEventPointBalanceComesFromTheServer()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            Assert.Equal("30", Text(Group(4), "_textEventPoint"));
            Tap(Group(4), Point);
            // The event draw costs more than the 30 points held.
            Assert.Equal("イベントポイントが不足しています\n＜所持イベントポイント＞\n30Pt", Text(Find<PopupCommon>(), "m_MessageLabel"));
        }
    }

    [Fact]
    public void EnoughEventPointsAskForConfirmation()
    {
        using (var game = new GameRun())
        {
            // 150 points against a cost of 100 is enough, so a confirmation appears in place of
            // the shortage message.
            game.Serve("event_point", "{\"api_return\":{\"game_id\":100,\"event_point\":150,\"total_point\":150}}");
            OpenGacha(game);
            Tap(Group(4), Point);
            Assert.Equal("イベントガチャ", Text(Find<PopupCommon>(), "m_TitleLable"));
            Assert.Equal("イベントポイントを100Pt消費してガチャを引きますか？\n＜所持イベントポイント＞\n150Pt", Text(Find<PopupCommon>(), "m_MessageLabel"));
        }
    }

    [Fact]
    public void AnEndedGachaIsRefusedAndTheListReloads()
    {
        using (var game = new GameRun())
        {
            OpenGacha(game);
            // The list reloads as a new Gacha instance, so the old one is kept to tell them apart.
            var before = Gacha.instance;
            // Group 5 has ended, so the server refuses the draw.
            Tap(Group(5), Diamond);
            Assert.Equal("ガチャ購入エラー", Text(Find<PopupCommon>(), "m_TitleLable"));
            Click("PopupCommon.OnOK");
            Assert.True(Engine.RunUntil(() => Gacha.instance != null && Gacha.instance != before, 30f));
            // A refused draw never reaches the capsule animation.
            Assert.Null(Find<GachaEffect>());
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
            var popup = Find<PopupHistory>();
            Assert.Equal("ガチャ購入履歴", Text(popup, "m_TxtTitle"));
            var row = Child(popup, "m_ScrollViewContent/101_0");
            Assert.Equal("2026/01/02\n12:00:00", Text(row, "txtTime"));
            Assert.Equal("スターコインガチャ(1連)\nキイロx1 獲得！", Text(row, "txtComment"));
            // The empty-list text stays hidden once any row is shown.
            Assert.False(Child(popup, "_textEmpty").gameObject.activeInHierarchy);
        }
    }
}
