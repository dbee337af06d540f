using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>The quest (jobs 10, 12, 13) and the tutorial quest (job 14): list to battle, the battle rules, finish and result.</summary>
public class QuestTests
{
    // The party of the default data: attack / recovery of the user's characters 1 (SPEED), 2 (TECHNIQUE), 3 (WISE).
    const int HP = 650 + 730 + 600;
    const int RECOVERY = 58 + 62 + 60;

    /// <summary>
    /// Reads through the singleton on every call, so it throws once PuzzleManager.instance is gone;
    /// check InState first where the quest may have ended.
    /// </summary>
    static DungeonProcess Dungeon { get { return PuzzleManager.instance.DungeonProcess; } }

    static bool InState(string name)
    {
        // Order matters. PuzzleManager.instance is null before a battle loads and after a skipped
        // quest, and StateMachine is null while the dungeon starts.
        return PuzzleManager.instance != null && Dungeon.StateMachine != null && Dungeon.StateMachine.Name == name;
    }

    /// <summary>From home through the quest list: the normal quest, its area, a stage (newest first) and the party popup.</summary>
    static void StageList(GameRun game)
    {
        game.Home();
        Click("Main.OnQuest");
        game.Wait(4f);
        Click("QuestListScene.OnClickQuest ItemQuest");
        game.Wait(2f);
        Click("EndlessListItem.OnClickItem");
        game.Wait(3f);
    }

    /// <summary>Starts the first stage listed (stage 2 of the default data) and waits for the player's first move.</summary>
    static DungeonProcess Battle(GameRun game)
    {
        StageList(game);
        Click("ItemStage.OnButtonClick");
        game.Wait(3f);
        Click("PopupPuzzleStart.OnOK");
        // The 60 seconds cover loading the puzzle scene, not just the first turn.
        Assert.True(Engine.RunUntil(() => InState("inputWait"), 60f));
        return Dungeon;
    }

    /// <summary>The board reports a turn's matches; the turn runs until input is awaited again (or the quest stops).</summary>
    static void Turn(GameRun game, int combo, params (PIECE_TYPE type, int count)[] pieces)
    {
        var pm = PuzzleManager.instance;
        // This sets the destroyed-piece counts directly instead of swiping, so a turn is exactly
        // the colours and counts given here.
        foreach (var p in pieces) pm.MatchProcessor.DestroyedPiecesType[p.type] = p.count;
        // Each call adds one combo, so combo 0 gives a turn with no combo bonus.
        for (int i = 0; i < combo; i++) pm.ComboProcessor.AddComboCount();
        pm.Processor.CallMatchFuntion();
        // Wait to leave inputWait first; otherwise the next wait would pass at once on the state
        // the turn started from.
        Assert.True(Engine.RunUntil(() => !InState("inputWait"), 5f));
        // The last turn of a quest never returns to inputWait, so isQuestEnd also ends the wait.
        Assert.True(Engine.RunUntil(() => InState("inputWait") || Dungeon.isQuestEnd, 30f));
    }

    static List<int> EnemyHp(DungeonProcess dungeon)
    {
        return dungeon.GetEnemyHolder().icons.Select(e => e.hp).ToList();
    }

    [Fact]
    public void TheQuestListLeadsThroughTheStagesAndThePartyToTheBattle()
    {
        using (var game = new GameRun())
        {
            StageList(game);
            Assert.Equal(new[] { "はじまりの森" }, Find<AreaSelect>().GetComponentsInChildren<ItemArea>().Select(a => Text(a, "_textTitle")));
            var stages = All<ItemStage>().Select(s => s.data.stage.name).ToList();
            Assert.Equal(new[] { "はじまりの森 2", "はじまりの森 1" }, stages);

            Click("ItemStage.OnButtonClick");
            game.Wait(3f);
            var popup = Find<PopupPuzzleStart>();
            Assert.Equal("合計HP:" + HP, Text(popup, "_textTotalHp"));
            Assert.Equal("合計回復力:" + RECOVERY, Text(popup, "_textTotalRec"));
            // going through the parties keeps one stage row
            Click("PopupPuzzleStart.OnRightButton");
            Click("PopupPuzzleStart.OnLeftButton");
            game.Wait(1f);
            // Cycling right and back must not add a second stage row to the popup.
            Assert.Single(popup.GetComponentsInChildren<ItemStage>());

            Click("PopupPuzzleStart.OnOK");
            Assert.True(Engine.RunUntil(() => InState("inputWait"), 60f));
            // Stage 2 starts because the list puts the newest stage first.
            Assert.Equal(2, PuzzleDataManager.startQuestParam.stage_id);
            Assert.Equal(new List<int> { 300, 300 }, EnemyHp(Dungeon));
            Assert.Equal(HP, Dungeon.GetHolder().hp);
            Assert.DoesNotContain(game.Log, l => l.StartsWith("Exception"));
        }
    }

    [Fact]
    public void ASkipTicketOnAStageWithEveryMissionClearedGoesStraightToTheResult()
    {
        using (var game = new GameRun())
        {
            game.Serve("stage_mission", @"{""api_return"": {""drop_piece"": {""character_id"": 1, ""name"": ""アカネのかけら""}, ""clear_missoin_id"": [1, 2, 3],
 ""complete_reward"": {""obj_kind"": 1, ""obj_id"": 0, ""obj_value"": 10}, ""first_reward"": {""obj_kind"": 2, ""obj_id"": 0, ""obj_value"": 500}}}");
            StageList(game);
            Click("ItemStage.OnButtonClick");
            game.Wait(3f);
            Click("PopupPuzzleStart.OnUseTicket");
            game.Wait(1f);
            // The ticket count comes from the default user data.
            Assert.Equal("3", Text(Find<PopupSkipTicket>(), "_textCount"));
            Click("PopupSkipTicket.OnButtonClickYes");
            Assert.True(Shown<ResultHandler>(30f));
            var result = Find<ResultHandler>();
            Assert.True(Engine.RunUntil(() => Text(result, "_textAddCoin") == "120", 15f));
            Assert.Equal("はじまりの森 2", Text(result, "_textStage"));
            // A skipped quest never builds the puzzle, so no PuzzleManager exists.
            Assert.Null(PuzzleManager.instance);
        }
    }

    [Fact]
    public void EachHeroHitsWithItsColourTheComboAndTheAttributeMatchUp()
    {
        using (var game = new GameRun())
        {
            var dungeon = Battle(game);

            // BLUE x3 for the SPEED hero (130, resisted x0.5), GREEN x4 for the TECHNIQUE hero (146, +20% for the
            // fourth piece), no YELLOW for the WISE one; two combos (+20%). Each hero picks the weakest living enemy.
            Turn(game, 2, (PIECE_TYPE.BLUE, 3), (PIECE_TYPE.GREEN, 4));
            // Blue does 130 x 0.5 x 1.2 = 78. Both enemies are tied at 300, so it hits the first,
            // which drops to 222. Green does 146 x 1.2 x 1.2 = 210 on that same weakest enemy,
            // leaving 12.
            Assert.Equal(new List<int> { 300 - 78 - 210, 300 }, EnemyHp(dungeon));

            // Nobody attacked yet (first attack on turn 2), the skill turns counted down.
            Assert.Equal(HP, dungeon.GetHolder().hp);
            Assert.Equal(new[] { 3, 3, 3 }, dungeon.GetHolder().icons.Select(i => i.skillActiveTurn));
            Assert.Equal(2, dungeon.TurnCount);
            var saved = dungeon.saveData.charaSaveDataList.enemy_list_data;
            // The save holds each enemy's HP by wave and position, and it must already match the
            // live HP after the turn.
            Assert.Equal(EnemyHp(dungeon), dungeon.GetEnemyHolder().icons.Select(e => saved.First(s => s.wave_index == 0 && s.position_index == e.positionIndex).hp));
        }
    }

    /// <summary>Enemy 1 (POWER) hits the whole party for 700 every turn; enemy 2 is the boss of wave 2.</summary>
    static void Ogre(GameRun game)
    {
        // Write this before Battle so the quest reads these enemies. Start_turn 1 with
        // attack_cycle 1 makes the first enemy strike on every turn.
        game.Write("StreamingAssets/AssetBundles/master_data/mst_enemy.json", @"[
 {""id"": 1, ""name"": ""オーガ"", ""hp"": 5000, ""coin"": 10, ""chara_id"": 101, ""attribute"": 0, ""evolution"": 0, ""attack"": 700, ""start_turn"": 1, ""attack_cycle"": 1, ""drop_id"": 0, ""drop_probability"": 0},
 {""id"": 2, ""name"": ""ボス"", ""hp"": 600, ""coin"": 20, ""chara_id"": 102, ""attribute"": 3, ""evolution"": 0, ""attack"": 60, ""start_turn"": 3, ""attack_cycle"": 3, ""drop_id"": 0, ""drop_probability"": 0}
]");
        // The enemy lists are keyed by wave number as strings: wave "1" is the ogre, wave "2" the
        // boss.
        game.Serve("puzzle_start", @"{""api_return"": {""chara"": [{""id"": 1}, {""id"": 2}, {""id"": 3}],
 ""enemy"": {""1"": [{""id"": 1, ""is_boss"": false, ""drop"": false}], ""2"": [{""id"": 2, ""is_boss"": true, ""drop"": false}]}}}");
    }

    [Fact]
    public void PinkHealsThePartyEnemiesStrikeOnTheirTurnAndADefeatOffersAContinue()
    {
        using (var game = new GameRun())
        {
            Ogre(game);
            var dungeon = Battle(game);
            var party = dungeon.GetHolder();

            Turn(game, 0);
            Assert.Equal(HP - 700, party.hp);

            // PINK x5: the party's total recovery +50% per piece over three, before the enemy strikes again
            Turn(game, 0, (PIECE_TYPE.PINK, 5));
            // Five pieces is two over three, so +100% doubles the recovery: 1980 - 700 + 360 - 700
            // = 940.
            Assert.Equal(HP - 700 + RECOVERY * 2 - 700, party.hp);

            Turn(game, 0);
            Turn(game, 0);
            // The next two strikes take 940 to 240 and then below zero, which is held at 0.
            Assert.Equal(0, party.hp);
            Assert.True(dungeon.isPlayerDead);
            game.Wait(1f);

            // continue: 20 diamonds (the user has 150), full HP, the same wave goes on
            Click("PopupContinue.OnYes");
            Assert.True(Engine.RunUntil(() => InState("inputWait"), 10f));
            Assert.Equal(HP, party.hp);
            Assert.Equal(80, UserDataManager.instance.Proxy.UserInfoData.diamond);
            Assert.Equal(0, dungeon.WaveIndex);

            // no continue this time: the quest is lost and home comes back
            for (int i = 0; i < 3; i++) Turn(game, 0);
            game.Wait(1f);
            Click("PopupContinue.OnNo");
            game.Wait(0.5f);
            Click("PopupConfirmNoContinue.OnYes");
            Assert.True(Shown<Main>(30f));
            Assert.False(UserDataManager.instance.Proxy.IsRestorationData);
        }
    }

    [Fact]
    public void ClearingTheWavesFinishesTheQuestAndTheResultCountsItUp()
    {
        using (var game = new GameRun())
        {
            var finish = Path.Combine(game.ServerData, "puzzle_finish.json");
            // The finish reward must be non-null for the first-clear reward popup that follows OK.
            File.WriteAllText(finish, File.ReadAllText(finish).Replace(@"""reward"": null", @"""reward"": {""obj_kind"": 1, ""obj_id"": 0, ""obj_value"": 10}"));
            var start = Path.Combine(game.ServerData, "puzzle_start.json");
            // A dropping boss makes the header count reach x2 after the last wave.
            File.WriteAllText(start, File.ReadAllText(start).Replace(@"""is_boss"": true, ""drop"": false", @"""is_boss"": true, ""drop"": true"));
            var dungeon = Battle(game);

            // wave 1 of 2: every hero hits (+200% for ten pieces over three), both enemies fall, the first one's
            // treasure box is collected into the header and the boss wave comes
            Turn(game, 0, (PIECE_TYPE.BLUE, 13), (PIECE_TYPE.GREEN, 13), (PIECE_TYPE.YELLOW, 13));
            // Thirteen pieces is ten over three, so each hero hits at x3.
            Assert.Equal(1, dungeon.WaveIndex);
            Assert.Equal(new List<int> { 600 }, EnemyHp(dungeon));
            Assert.True(dungeon.GetEnemyHolder().icons[0].IsBoss);
            Assert.Equal("x1", Text(dungeon.puzzleHeader, "treasuText"));

            // the boss wave is the last: its box is collected, the quest is cleared and sent, and the result follows
            Turn(game, 0, (PIECE_TYPE.BLUE, 13), (PIECE_TYPE.YELLOW, 13));
            Assert.True(dungeon.isQuestEnd);
            Assert.False(dungeon.isPlayerDead);
            Assert.Equal("x2", Text(dungeon.puzzleHeader, "treasuText"));
            Assert.True(Shown<ResultHandler>(30f));
            var result = Find<ResultHandler>();
            Assert.True(Engine.RunUntil(() => Text(result, "_textAddCoin") == "120", 15f));
            Assert.Equal("はじまりの森", Text(result, "_textArea"));
            Assert.Equal("はじまりの森 2", Text(result, "_textStage"));

            // OK: the first-clear reward, then the quest-mission reward, then back to the same quest's stage list
            Click("ResultHandler.OnOk");
            game.Wait(1f);
            Click("PopupGetItem.OnClick_Back");
            game.Wait(1f);
            Assert.Equal("クエストミッション報酬", Text(Find<PopupGetItem>(), "_textTitle"));
            Click("PopupGetItem.OnClick_Back");
            Assert.True(Shown<QuestListScene>(30f));
            game.Wait(5f);
            Assert.Contains("はじまりの森 2", All<ItemStage>().Select(i => i.data.stage.name));
        }
    }

    [Fact]
    public void GivingUpFromThePauseMenuDropsTheSaveAndReturnsToTheStageList()
    {
        using (var game = new GameRun())
        {
            Battle(game);
            Click("QuestPuzzleHeader.OnClickMenu");
            game.Wait(1f);
            Assert.Equal("1/2", Text(Find<PopupPause>(), "m_Wave"));
            Click("PopupPause.OnYES");
            game.Wait(1f);
            Click("PopupConfirmGiveUp.OnClick_Yes");
            Assert.True(Shown<QuestListScene>(30f));
            // The stage list fills after the scene shows, so wait for both rows.
            Assert.True(Engine.RunUntil(() => All<ItemStage>().Length == 2, 15f));
            // Status 0 means no saved quest is left to resume, unlike the status 1 served in the
            // resume test.
            Assert.Equal(0, UserDataManager.instance.Proxy.PuzzleLoad.status);
        }
    }

    [Fact]
    public void AnInterruptedQuestResumesFromItsSaveInTheBossWave()
    {
        using (var game = new GameRun())
        {
            // the save of a quest left in wave 2 of 2 after turn 3: the party at 500 HP, the boss at 250, a box dropped in each wave
            var save = new PuzzleSaveData
            {
                turn_count = 3, wave_index = 1, player_hp = 500,
                piece_type_list = Enumerable.Range(0, 49).Select(i => (i % 7 + i / 7 * 2) % 4).ToList(),
                piece_category_list = Enumerable.Repeat(0, 49).ToList(),
                event_id = 1, difficulty = 0, quest_id = 1, stage_id = 1,
                skill_log = new Dictionary<int, int> { { 1, 1 }, { 2, 0 }, { 3, 0 } },
                charaSaveDataList = new CharaSaveDataList
                {
                    chara_list_data = new List<CharaSaveData>
                    {
                        new CharaSaveData { master_id = 1, position_index = 0, skill_active_turn = 0 },
                        new CharaSaveData { master_id = 2, position_index = 1, skill_active_turn = 2 },
                        new CharaSaveData { master_id = 3, position_index = 2, skill_active_turn = 2 },
                    },
                    enemy_list_data = new List<EnemySaveData>
                    {
                        new EnemySaveData { wave_index = 0, position_index = 0, master_id = 1, hp = 0, active_turn = 1, is_drop = true },
                        new EnemySaveData { wave_index = 0, position_index = 1, master_id = 1, hp = 0, active_turn = 1 },
                        new EnemySaveData { wave_index = 1, position_index = 0, master_id = 2, hp = 250, active_turn = 1, is_boss = true },
                        new EnemySaveData { wave_index = 1, position_index = 1, master_id = 1, hp = 0, active_turn = 1, is_drop = true },
                    },
                },
            };
            // The 49 types fill a 7x7 board. Neighbours differ by 1 along a row and by 2 down a
            // column (mod 4), so the board starts with no match.
            save.UpdatePuzzleLog(new PuzzleLog());
            // The save is serialized on its own and sent as a string in "data", not as a nested
            // object.
            var data = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "puzzle_save_data", save.Pack() } });
            game.Serve("puzzle_load", MiniJSON.Json.Serialize(new Dictionary<string, object> {
                { "api_return", new Dictionary<string, object> { { "status", 1 }, { "data", data } } } }));
            game.Serve("login_bonus", @"{""api_return"": []}");

            // home offers to resume it
            game.Home();
            Assert.True(Shown<PopupConfirmRestartPuzzle>(30f));
            Click("PopupConfirmRestartPuzzle.OnYES");
            Assert.True(Engine.RunUntil(() => InState("inputWait"), 60f));

            var dungeon = Dungeon;
            Assert.Equal(1, dungeon.WaveIndex);
            Assert.Equal(500, dungeon.GetHolder().hp);
            Assert.Equal(new List<int> { 0, 250 }, EnemyHp(dungeon));
            // Two boxes: one is_drop enemy in each wave.
            Assert.Equal("2", Text(dungeon.puzzleHeader, "treasuText"));
            // Skill_active_turn 0 for position 0 makes that hero's skill ready at once.
            Assert.True(dungeon.GetHolder().icons[0].IsSkillOK());
            // The stage comes from the save (1), not from the stage list, which would give 2.
            Assert.Equal(1, PuzzleDataManager.startQuestParam.stage_id);

            // the boss falls to the next hit and the quest is cleared as if never left
            Turn(game, 0, (PIECE_TYPE.BLUE, 13));
            Assert.True(dungeon.isQuestEnd);
            // The skill log is read from the save and kept to the end.
            Assert.Equal(1, dungeon.QuestLog.SkillLog[1]);
            Assert.True(Shown<ResultHandler>(30f));
        }
    }

    [Fact]
    public void TheTutorialQuestGuidesThroughItsThreeWavesToTheResult()
    {
        using (var game = new GameRun())
        {
            // a user who has made an account and stands before the tutorial quest
            game.Serve("user_tutorial", @"{""api_return"": {""step"": 4, ""sub_step"": 0}}");
            PlayerPrefs.SetString("user_id", "1");
            game.Start(SceneList);
            // a board whose one move (to row 0) leaves the cells it hinted with no move, and one move higher up on the right
            Assert.True(Engine.RunUntil(() => PuzzleManager.instance != null, 60f));
            // These start pieces must be set before the spawner fills the board, so the guided
            // move lands where the comment above says.
            PuzzleManager.instance.Spawner.startPieces = BoardTests.With(BoardTests.Pattern(), (int)PIECE_TYPE.PINK, (0, 0), (1, 0), (2, 1), (4, 3), (5, 3), (6, 2)).ToList();
            PuzzleManager.instance.Spawner.startPieceCategory = new int[49].ToList();
            Assert.True(Engine.RunUntil(() => InState("waveFirstStart") || InState("inputWait"), 60f));
            Assert.True(Dungeon.IsTutorial());
            Assert.Equal(4, Dungeon.GetHolder().icons.Count);

            // tap through each guide; a guided match is swiped on the highlighted cells, any other match the board makes
            var proxy = UserDataManager.instance.Proxy;
            int lastSubStep = 0, lastWave = 0, guided = 0, swipe = 0;
            List<Vector2> hinted = null;
            Assert.True(Engine.RunUntil(() =>
            {
                // Keep the highest sub step seen, since only the peak is checked after the loop.
                lastSubStep = Math.Max(lastSubStep, proxy.TutorialSubStep);
                // The wave is read only while the puzzle exists; after the result it keeps the
                // last one.
                if (PuzzleManager.instance != null) lastWave = Dungeon.WaveIndex;
                var guide = All<PopupTutorial>().FirstOrDefault(p => p.isActiveAndEnabled);
                if (InState("skillMenuWait")) { if (!Dungeon.GetHolder().skillMenu.IsOK) Dungeon.GetHolder().skillMenu.OnOk(); }
                else if (guide != null) guide.OnClick_OK();
                else if (PuzzleManager.instance != null && PuzzleManager.instance.InputManager.HitLockList != null && PuzzleManager.instance.Processor.CallMatchFuntion != null)
                {
                    var cells = PuzzleManager.instance.InputManager.HitLockList;
                    // The hint list changes by reference per guided step; a new list counts one
                    // step and restarts the swipe tries.
                    if (cells != hinted) { hinted = cells; guided++; swipe = 0; }
                    // Swipe only once the pieces have settled.
                    if (PuzzleManager.instance.Spawner.IsAllIdle())
                    {
                        // Each hinted cell is tried in all four directions before the next cell.
                        // For example, swipe 5 picks cell 1 and moves left.
                        var cell = cells[swipe / 4 % cells.Count];
                        var dir = new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }[swipe++ % 4];
                        BoardTests.Swipe((int)cell.x, (int)cell.y, dir.Item1, dir.Item2);
                    }
                }
                else if (PuzzleManager.instance != null && PuzzleManager.instance.Processor.CallMatchFuntion != null && (InState("inputWait") || InState("acceptPuzzle")))
                {
                    // Turns with no hint get three of each attack colour as their match.
                    foreach (var type in new[] { PIECE_TYPE.RED, PIECE_TYPE.BLUE, PIECE_TYPE.GREEN, PIECE_TYPE.YELLOW })
                        PuzzleManager.instance.MatchProcessor.DestroyedPiecesType[type] = 3;
                    PuzzleManager.instance.Processor.CallMatchFuntion();
                }
                return Find<ResultHandler>() != null;
            }, 120f));
            Assert.Equal(3, guided);
            Assert.Equal(7, lastSubStep);
            // Wave index 2 is the third wave, counted from zero.
            Assert.Equal(2, lastWave);
            var result = Find<ResultHandler>();
            Assert.True(Engine.RunUntil(() => Text(result, "_textArea") == "チュートリアル", 15f));
            Assert.Equal("チュートリアル", Text(result, "_textStage"));
            Assert.Equal(120, proxy.PuzzleFinish.coin);
        }
    }
}
