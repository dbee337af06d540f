/*
 * Drives the card screens through GameRun: each test logs in, reaches the select scene or the card
 * list, then reads labels and active flags by part name and presses buttons. Server answers come
 * from JSON files under game.ServerData. ServeRows rewrites one file's api_return array and serves
 * the result, so a test decides what the next request returns before pressing the button that
 * sends it. Owned, Unowned and Made pick the frames to check. The assertions rest on the default
 * data: master ids 1, 2 and 3 are owned, 4 is unowned with 10/10 fragments, and 5 with 3/10.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>The cards (job 25): the card list, a character's details and skill table, sort, the party, making a
/// character from fragments, where fragments drop, level and skill up with items, and limit break.</summary>
public class CardTests
{
    /// <summary>Logs in as a user made on an earlier run (after setup has changed the server's answers) and opens the
    /// select screen, which leads to the card list and the party.</summary>
    static GameRun SelectScreen(Action<GameRun> setup = null)
    {
        // The setup callback runs before Home, so any answer it serves is already in place when
        // the home screen and the later screens load. CardList passes its setup through, which is
        // how some tests change the character list or the open stages before the card list is
        // built.
        var game = new GameRun();
        if (setup != null) setup(game);
        game.Home();
        SceneDirector.instance.NextScene(Scenes.SELECTLIST);
        // Asserting here makes a failed scene change fail at its cause instead of at a later
        // lookup.
        Assert.True(Shown<SelectScene>());
        return game;
    }

    static GameRun CardList(Action<GameRun> setup = null)
    {
        var game = SelectScreen(setup);
        // The card list is reached from the select scene's handler, and the test waits until a
        // NoMemberFrame is shown.
        Click("SelectScene.OnCharacterList");
        Assert.True(Shown<NoMemberFrame>());
        // The two-second wait gives the list time to build its rows before callers read them.
        game.Wait(2f);
        return game;
    }

    /// <summary>The rows a screen made from its prefab under one of its parts.</summary>
    static T[] Made<T>(Component owner, string parent) where T : Component { return Child(owner, parent).GetComponentsInChildren<T>(); }

    /// <summary>
    /// Single throws unless exactly one owned frame has this master id, so a missing or duplicated
    /// row fails the calling test.
    /// </summary>
    static BasicMemberFrame Owned(int masterId) { return All<BasicMemberFrame>().Single(f => f.paramChar.master_id == masterId); }

    /// <summary>
    /// Unowned frames are keyed by ParamChara.id, which is the master id, not a user character id.
    /// </summary>
    static NoMemberFrame Unowned(int masterId) { return All<NoMemberFrame>().Single(f => f.ParamChara.id == masterId); }

    /// <summary>Changes the rows of one of the server's list answers.</summary>
    static void ServeRows(GameRun game, string api, Action<JsonArray> change)
    {
        // Starts from the api's JSON file under game.ServerData and allows comments in it. The
        // change edits the api_return array in place, and the whole document is then served again.
        var file = JsonNode.Parse(File.ReadAllText(Path.Combine(game.ServerData, api + ".json")), null,
            new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        change(file["api_return"].AsArray());
        game.Serve(api, file.ToJsonString());
    }

    /// <summary>
    /// Single requires exactly one matching row, and the int cast requires the key to hold a
    /// number.
    /// </summary>
    static JsonNode Row(JsonArray rows, string key, int value) { return rows.Single(r => (int)r[key] == value); }

    /// <summary>The character list as the server answers it once the user owns a new character.</summary>
    static void ServeNewCharacter(GameRun game, int masterId)
    {
        // The new row's id is 10 + masterId, so master 4 gets id 14. It starts at level 1 with a
        // level cap of 40.
        ServeRows(game, "character_list", rows => rows.Add(JsonNode.Parse(
            "{\"id\": " + (10 + masterId) + ", \"user_id\": 1, \"level\": 1, \"max_level\": 40, \"exp\": 0, \"hp\": 900, \"attack\": 180, " +
            "\"recovery\": 70, \"evolve\": 0, \"skill_level\": 1, \"skill_exp\": 0, \"master_id\": " + masterId + ", \"master_rarity\": 2}")));
    }

    /// <summary>The stages the server reports as open.</summary>
    static void ServeOpenStages(GameRun game, IEnumerable<MasterData.MstQuestStage> stages)
    {
        // An empty sequence gives an empty api_return array, so the server then reports no stage
        // as open.
        game.Serve("stage_open_list", "{\"api_return\": [" + string.Join(", ", stages.Select(s =>
            "{\"event_id\": " + s.event_id + ", \"quest_id\": " + s.quest_id + ", \"stage_id\": " + s.stage_id +
            ", \"difficulty\": " + s.difficulty + ", \"skip_count\": 0, \"skip_date\": \"\"}")) + "]}");
    }

    [Fact]
    public void TheCardListShowsOwnedCharactersAndTheUnownedWithTheirFragments()
    {
        using (var game = CardList())
        {
            var owned = All<BasicMemberFrame>();
            // Owned frames must come in master id order, and the labels read are those of the
            // first row.
            Assert.Equal(new[] { 1, 2, 3 }, owned.Select(f => f.paramChar.master_id));
            Assert.Equal(new[] { "アカネ", "650", "130", "58", "スキル1" },
                new[] { "textName", "textHp", "textAttack", "textRecovery", "textSkillName" }.Select(p => Text(owned[0], p)));

            // The unowned frames must be every character-only master id except the three owned
            // ones, in the same order, because Assert.Equal compares sequences element by element.
            Assert.Equal(MasterDataManager.instance.FindCharaOnlyMasterIds().Except(new[] { 1, 2, 3 }), All<NoMemberFrame>().Select(f => f.ParamChara.id));
            Assert.Equal("キイロ", Text(Unowned(4), "textName"));
            Assert.Equal("10/10", Text(Unowned(4), "textFragmentNum"));
            Assert.Equal("3/10", Text(Unowned(5), "textFragmentNum"));
            // enough fragments: the make button; too few: only the way to the quests
            Assert.True(Active(Unowned(4), "buttonCreate"));
            Assert.False(Active(Unowned(4), "buttonQuest"));
            Assert.False(Active(Unowned(5), "buttonCreate"));
            Assert.True(Active(Unowned(5), "buttonQuest"));
        }
    }

    [Fact]
    public void ACharactersIconOpensItsDetailsAndTheSkillTable()
    {
        using (var game = CardList())
        {
            Child(Owned(1), "buttonIcon").GetComponent<Button>().onClick.Invoke();
            game.Wait(1f);
            var detail = Find<PopupCharacterDetail>();
            // The details of master 1 show level 5 of a cap of 30, and fragments 25 of 20.
            Assert.Equal(new[] { "アカネ", "5", "30", "650", "25", "20", "スキル1", "4" },
                new[] { "textCardName", "textCardLv", "textCardLvMax", "textHp", "textFragmentNum", "textFragmentNumMax", "textSkillName", "textSkillTurn" }
                    .Select(p => Text(detail, p)));

            Child(detail, "buttonSKillDetail").GetComponent<Button>().onClick.Invoke();
            game.Wait(1f);
            // One row per skill level, 1 to 6. The turn counts drop from 4 to 2 and then stay at
            // 2.
            var rows = Made<SkillDetail>(Find<PopupSkillDetailList>(), "content");
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, rows.Select(r => Text(r, "textLv")));
            Assert.Equal(new[] { "4ターン", "3ターン", "2ターン", "2ターン", "2ターン", "2ターン" }, rows.Select(r => Text(r, "textSkillTurn")));
            Assert.Equal("敵に200のダメージ", Text(rows[1], "textSkillEffect"));
        }
    }

    [Fact]
    public void TheSortPopupFiltersTheCharactersByRarity()
    {
        using (var game = CardList())
        {
            List<ApiData.UserCharacter> sorted = null;
            // The callback keeps the list the sort hands back; after OnRare(1) and OnOK, only
            // master ids 2 and 3 remain.
            new SortModule().SetupSort(list => sorted = list, CharacterType.FRONT);
            game.Wait(1f);
            var popup = Find<PopupSort>();
            popup.OnRare(1);
            popup.OnOK();
            game.Wait(1f);

            Assert.Equal(new[] { 2, 3 }, sorted.Select(c => c.master_id));
        }
    }

    [Fact]
    public void ThePartyShowsEachMembersStatusAndAnEmptySlot()
    {
        using (var game = SelectScreen())
        {
            Click("SelectScene.OnPartySelect");
            Assert.True(Shown<PartySelect2>());
            game.Wait(1f);
            // The frames are reached through the private fields deck and charaFrames. There are
            // four of them, and the last is the empty slot with level 0 and the name noname.
            var frames = (DeckCharaFrame[])Field(Field(Find<PartySelect2>(), "deck"), "charaFrames");

            Assert.Equal(new[] { "5", "3", "1", "0" }, frames.Select(f => Text(f, "textLv")));
            Assert.Equal(new[] { "スキル1", "スキル2", "スキル3", "noname" }, frames.Select(f => Text(f, "textSkillName")));
            // 650 + 730 + 600 = 1980 is the three members' hp, so the empty slot must add 0 to the
            // sum.
            Assert.Equal(650 + 730 + 600, frames.Sum(f => f.GetHp()));

            Click("DeckCharaFrame[2].OnClickIcon");
            game.Wait(1f);
            Assert.Equal("アオイ", Text(Find<PopupCharacterDetail>(), "textCardName"));
        }
    }

    [Fact]
    public void ACharacterIsMadeFromItsFragments()
    {
        using (var game = CardList())
        {
            // The character list that includes master 4 is served before pressing create, so the
            // refetch after making lists it among the owned characters.
            ServeNewCharacter(game, 4);
            Press(Unowned(4), "buttonCreate");
            Assert.True(Shown<PopupCharaMakePiece>(15f));
            Assert.Equal("キイロ", Text(Find<PopupCharaMakePiece>(), "spownTrans/frame(Clone)"));
            game.Wait(1f);
            Assert.Equal(new[] { 1, 2, 3, 4 }, All<BasicMemberFrame>().Select(f => f.paramChar.master_id));
            Assert.DoesNotContain(4, All<NoMemberFrame>().Select(f => f.ParamChara.id));
        }
    }

    [Fact]
    public void TheQuestButtonShowsWhereTheFragmentsDrop()
    {
        // No stage is served as open, so the one drop stage for master 5 must show as locked.
        using (var game = CardList(g => ServeOpenStages(g, new MasterData.MstQuestStage[0])))
        {
            Press(Unowned(5), "buttonQuest");
            game.Wait(2f);
            var popup = Find<PopupCharaFragmentStageList>();
            Assert.Equal("シロ", Text(popup, "textName"));
            Assert.Equal("3/10", Text(popup, "textFragmentNum"));

            // Single fails if master 5's fragments drop in more or fewer than one stage.
            var stage = Made<FragmentGetStageFrame>(popup, "spownTrans").Single();
            Assert.Equal("クエスト2-1でドロップ可能", Text(stage, "textTitle"));
            // the stage is not open yet: only the locked button, which tells so
            Assert.False(Active(stage, "buttonUnlock"));
            Press(stage, "buttonlock");
            game.Wait(1f);
            Assert.NotNull(Find<PopupBasicText>());
        }
    }

    [Fact]
    public void ExpItemsLevelACharacterUp()
    {
        using (var game = CardList())
        {
            Press(Owned(1), "buttonBasic");
            game.Wait(2f);
            var page = Find<ComposePage>();
            var item = Made<ComposeItemFrame>(page, "spownTrans").Single(f => f.ItemMaster.id == 1);
            // The counter reads used/owned, and the level label reads level/cap.
            Assert.Equal("0/5", Text(item, "textUseNum"));
            Assert.Equal("2/30", Text(page, "textLv"));

            // Each press uses one more item and raises the previewed level: two presses go from
            // 0/5 to 2/5 and from level 2 to 4.
            Press(item, "buttonUp");
            Press(item, "buttonUp");
            Assert.Equal("2/5", Text(item, "textUseNum"));
            Assert.Equal("4/30", Text(page, "textLv"));

            // The answers refetched after confirming say level 4, exp 300, and 3 items left,
            // matching the preview.
            ServeRows(game, "character_list", rows => { Row(rows, "master_id", 1)["exp"] = 300; Row(rows, "master_id", 1)["level"] = 4; });
            ServeRows(game, "item_list", rows => Row(rows, "item_id", 1)["num"] = 3);
            Press(page, "buttonOk");
            game.Wait(8f);

            // 200 is not the 300 served in character_list, so this exp comes from the use-item
            // answer itself.
            Assert.Equal(200, UserDataManager.instance.Proxy.DataResultUseExpItem.exp);
            Assert.Equal(new[] { 1, 2, 3 }, All<BasicMemberFrame>().Select(f => f.paramChar.master_id));
            Assert.DoesNotContain(game.Log, l => l.StartsWith("Exception"));
            // The frame is looked up again because the page rebuilds its item rows after
            // confirming.
            item = Made<ComposeItemFrame>(page, "spownTrans").Single(f => f.ItemMaster.id == 1);
            Assert.Equal("0/3", Text(item, "textUseNum"));
            Assert.Equal("4/30", Text(page, "textLv"));
        }
    }

    [Fact]
    public void SkillItemsRaiseTheSkillUpToTheLevelTheEvolutionAllows()
    {
        // evolve is set to 1 before the list loads, and that sets the skill level cap to 2.
        using (var game = CardList(g => ServeRows(g, "character_list", rows => Row(rows, "master_id", 1)["evolve"] = 1)))
        {
            Press(Owned(1), "buttonBasic");
            game.Wait(1f);
            Find<PopUpCharctorList>().OnTabSkill();
            game.Wait(2f);
            var page = Find<SkillPage>();
            var item = Made<ComposeItemFrame>(page, "spownTrans").Single();
            Assert.Equal("スキルの書", item.ItemMaster.name);
            Assert.Equal("Lv.1/2", Text(page, "textSkillLv"));

            // one book reaches skill level 2, the most one evolution allows
            Press(item, "buttonUp");
            // The second press is not counted: the counter stays at 1/3 because level 2 is already
            // the cap.
            Press(item, "buttonUp");
            Assert.Equal("1/3", Text(item, "textUseNum"));
            Assert.Equal("Lv.2/2", Text(page, "textSkillLv"));

            // Served before confirming, so the refetch shows skill level 2 and 2 books left, which
            // the page reads as 0/2.
            ServeRows(game, "character_list", rows => { Row(rows, "master_id", 1)["skill_exp"] = 50; Row(rows, "master_id", 1)["skill_level"] = 2; });
            ServeRows(game, "item_list", rows => Row(rows, "item_id", 2)["num"] = 2);
            Press(page, "buttonOk");
            game.Wait(8f);

            Assert.Equal(50, UserDataManager.instance.Proxy.DataResultUseExpItem.skill_exp);
            item = Made<ComposeItemFrame>(page, "spownTrans").Single();
            Assert.Equal("0/2", Text(item, "textUseNum"));
            Assert.Equal("Lv.2/2", Text(page, "textSkillLv"));
        }
    }

    [Fact]
    public void EnoughFragmentsBreakTheLimit()
    {
        using (var game = CardList())
        {
            // Every stage that drops master 1's fragments is served as open, so each listed stage
            // must show its unlock button.
            var dropStages = MasterDataManager.instance.FindSamFragmentStage(1);
            ServeOpenStages(game, dropStages);
            Press(Owned(1), "buttonBasic");
            game.Wait(1f);
            Find<PopUpCharctorList>().OnTabEvo();
            game.Wait(2f);
            var page = Find<EvolutionPage>();
            Assert.Equal("アカネの欠片", Text(page, "textFragmentName"));
            // 25 owned against 20 needed is enough for a limit break.
            Assert.Equal("25/20", Text(page, "textFragmentNum"));
            // every stage that drops アカネ's fragments is listed, and they are open
            var stages = Made<FragmentGetStageFrame>(page, "spownTrans");
            Assert.Equal(dropStages.Count, stages.Length);
            Assert.All(stages, s => Assert.True(Active(s, "buttonUnlock")));

            ServeRows(game, "character_list", rows => { Row(rows, "master_id", 1)["evolve"] = 1; Row(rows, "master_id", 1)["max_level"] = 40; });
            // After the break the server reports 5 fragments: 25 minus the 20 used, which the page
            // shows as 5/20.
            ServeRows(game, "character_piece", rows => Row(rows, "character_id", 1)["cnt"] = 5);
            Press(page, "button");
            game.Wait(5f);

            Assert.True(UserDataManager.instance.Proxy.CharacterMakePiece.character_make_piece);
            Assert.Equal(1, UserDataManager.instance.GetUserCharacterByMasterId(1).evolve);
            Assert.Equal("5/20", Text(page, "textFragmentNum"));
        }
    }

    [Fact]
    public void TheLimitBreakIsRefusedWithTooFewFragmentsOrByTheServer()
    {
        using (var game = CardList())
        {
            // アオイ has 5 of 20 fragments: the button is off and does nothing
            Press(Owned(2), "buttonBasic");
            game.Wait(1f);
            Find<PopUpCharctorList>().OnTabEvo();
            game.Wait(2f);
            var page = Find<EvolutionPage>();
            Assert.Equal("5/20", Text(page, "textFragmentNum"));
            // A grey button marks the break as unavailable; pressing it sends no request, so
            // CharacterMakePiece stays null.
            Assert.Equal(Color.grey, Child(page, "button").GetComponent<Image>().color);
            Press(page, "button");
            game.Wait(3f);
            Assert.Null(UserDataManager.instance.Proxy.CharacterMakePiece);

            // アカネ has enough, but the server says no: nothing changes and the button works again
            game.Serve("character_make_piece", "{\"api_return\": {\"character_make_piece\": false, \"next_evol\": \"20\", \"cnt\": \"25\"}}");
            Press(Owned(1), "buttonBasic");
            game.Wait(1f);
            Find<PopUpCharctorList>().OnTabEvo();
            game.Wait(2f);
            // The page found earlier is pressed again after the tab is reopened for master 1.
            Press(page, "button");
            game.Wait(3f);
            // The refused answer leaves evolve at 0 and turns the button white again.
            Assert.False(UserDataManager.instance.Proxy.CharacterMakePiece.character_make_piece);
            Assert.Equal(0, UserDataManager.instance.GetUserCharacterByMasterId(1).evolve);
            Assert.Equal(Color.white, Child(page, "button").GetComponent<Image>().color);
        }
    }
}
