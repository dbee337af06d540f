using System.Collections.Generic;
using System.Linq;
using Lean.Touch;
using UnityEngine;
using Xunit;

/// <summary>The puzzle board (job 11), the score parts joined to it (job 15) and the advent condition (job 20), on boards the tests lay out.</summary>
public class BoardTests
{
    const int N = 7;
    const int P = (int)PIECE_TYPE.PINK;

    /// <summary>Four colours in a pattern where no swap makes a line; PINK is free for each test's pieces.</summary>
    internal static int[] Pattern()
    {
        var types = new int[N * N];
        for (int y = 0; y < N; y++)
            for (int x = 0; x < N; x++)
                types[x + y * N] = (x + 2 * y) % 4;
        return types;
    }

    internal static int[] With(int[] types, int value, params (int x, int y)[] cells)
    {
        foreach (var c in cells) types[c.x + c.y * N] = value;
        return types;
    }

    /// <summary>Starts the puzzle scene (no quest is set up, so no quest state runs) and lays out a board;
    /// cleared cells stay empty unless refill is asked for.</summary>
    static PuzzleManager Board(GameRun game, int[] types, int[] categories = null, bool refill = false)
    {
        if (PuzzleManager.instance == null)
        {
            // the puzzle's parameters live in a scene loaded before it, as in the game
            game.Start("Preload ParameterManager", "PuzzleGame PuzzleManager");
            UnityEngine.SceneManagement.SceneManager.LoadScene("PuzzleGame");
            game.Wait(1f);
        }
        var pm = PuzzleManager.instance;
        pm.Spawner.startPieces = types.ToList();
        pm.Spawner.startPieceCategory = (categories ?? new int[N * N]).ToList();
        pm.Spawner.IsRespawn = true;
        Assert.True(Engine.RunUntil(() => pm.Spawner.startPieces == null, 1f));
        game.Wait(0.1f);
        Assert.True(Engine.RunUntil(() => pm.Spawner.IsAllIdle(), 10f));
        pm.Processor.IsStarted = refill;
        pm.ComboProcessor.ResetCombo();
        pm.MatchProcessor.ResetMatchPiece();
        pm.InputManager.UnLock();
        return pm;
    }

    static Piece At(int x, int y)
    {
        var obj = PieceUtils.GetObjectFromList(x, y);
        return obj == null ? null : obj.GetComponent<Piece>();
    }

    static Vector2 Screen(int x, int y)
    {
        var pm = PuzzleManager.instance;
        var world = pm.Spawner.PiecesHolder.transform.TransformPoint(new Vector3(x, y, 0f));
        return pm.InputManager.GetComponent<Camera>().WorldToScreenPoint(world);
    }

    internal static void Swipe(int x, int y, int dx, int dy)
    {
        LeanTouch.SimulateFingerDown(0, Screen(x, y));
        LeanTouch.SimulateFingerSet(0, Screen(x + dx, y + dy));
        LeanTouch.SimulateFingerUp(0, Screen(x + dx, y + dy));
    }

    [Fact]
    public void LinesOfThreeFourFiveAndLTClearAndMakeTheirPieces()
    {
        using (var game = new GameRun())
        {
            // 3: cleared, one combo, the turn's first match reported
            var pm = Board(game, With(Pattern(), P, (0, 0), (1, 0), (2, 1)));
            int matches = 0;
            pm.Processor.CallMatchFuntion = () => matches++;
            Swipe(2, 1, 0, -1);
            game.Wait(1.5f);
            Assert.Null(At(0, 0)); Assert.Null(At(1, 0)); Assert.Null(At(2, 0));
            Assert.Equal(PIECE_TYPE.GREEN, At(2, 1).PieceType);
            Assert.Equal(1, pm.ComboProcessor.Combo);
            Assert.Equal(3, pm.MatchProcessor.DeletePieceCount(PIECE_TYPE.PINK));
            Assert.Equal(1, matches);

            // 4 in a row: a line bomb where the swapped piece landed
            Board(game, With(Pattern(), P, (0, 0), (1, 0), (3, 0), (2, 1)));
            Swipe(2, 1, 0, -1);
            game.Wait(1.5f);
            Assert.Equal(PIECE_CATEGORY.HLINE, At(2, 0).Category);
            Assert.Null(At(0, 0)); Assert.Null(At(1, 0)); Assert.Null(At(3, 0));

            // 5 in a row: a rainbow piece
            Board(game, With(Pattern(), P, (0, 0), (1, 0), (3, 0), (4, 0), (2, 1)));
            Swipe(2, 1, 0, -1);
            game.Wait(1.5f);
            Assert.Equal(PIECE_TYPE.COLOR, At(2, 0).PieceType);
            Assert.Null(At(4, 0));

            // L / T: an area bomb
            Board(game, With(Pattern(), P, (0, 0), (1, 0), (2, 1), (2, 2), (3, 0)));
            Swipe(3, 0, -1, 0);
            game.Wait(1.5f);
            Assert.Equal(PIECE_CATEGORY.AREA, At(2, 0).Category);
            Assert.Null(At(2, 2)); Assert.Null(At(0, 0));
        }
    }

    [Fact]
    public void BombsClearWhatTheirRuleSays()
    {
        using (var game = new GameRun())
        {
            // a line bomb in a match clears its whole row
            var cats = new int[N * N];
            cats[2 + 1 * N] = (int)PIECE_CATEGORY.HLINE;
            var pm = Board(game, With(Pattern(), P, (0, 0), (1, 0), (2, 1)), cats);
            Swipe(2, 1, 0, -1);
            game.Wait(2f);
            Assert.All(Enumerable.Range(0, N), x => Assert.Null(At(x, 0)));
            Assert.NotNull(At(0, 1));
            Assert.Equal(1, pm.MatchProcessor.DeleteBombCount(PIECE_CATEGORY.HLINE));

            // a rainbow swapped with a colour clears every piece of that colour
            var types = Pattern();
            types[3 + 3 * N] = (int)PIECE_TYPE.COLOR;
            int greens = types.Count(t => t == (int)PIECE_TYPE.GREEN);
            pm = Board(game, types);
            Swipe(3, 3, 1, 0);
            game.Wait(2f);
            Assert.Equal(greens, pm.MatchProcessor.DeletePieceCount(PIECE_TYPE.GREEN));
            Assert.Empty(PieceUtils.GetAllPieceOfSameType(PIECE_TYPE.GREEN));
            Assert.Empty(PieceUtils.GetAllPieceOfSameType(PIECE_TYPE.COLOR));

            // an area bomb (here one from the saved board) clears its ring, stays for a second blast, then goes
            cats = new int[N * N];
            cats[3 + 4 * N] = (int)PIECE_CATEGORY.AREA;
            pm = Board(game, With(Pattern(), P, (1, 3), (2, 3), (3, 4)), cats);
            Swipe(3, 4, 0, -1);
            game.Wait(0.6f);
            Assert.NotNull(At(3, 3));
            Assert.Null(At(4, 4)); Assert.Null(At(2, 2)); Assert.NotNull(At(5, 5));
            game.Wait(3f);
            Assert.Null(At(3, 3));
            Assert.Equal(1, pm.MatchProcessor.DeleteBombCount(PIECE_CATEGORY.AREA));
        }
    }

    [Fact]
    public void AStuckBoardShufflesIntoOneWithoutTouchingPairs()
    {
        using (var game = new GameRun())
        {
            var pm = Board(game, Pattern());
            PieceUtils.ShuffleCtrl.Create();
            PieceUtils.ShuffleCtrl.IsLock = false;
            game.Wait(PuzzleManager.CheckAutoShuffle_Time + 1.5f);

            var now = Enumerable.Range(0, N * N).Select(i => (int)At(i % N, i / N).PieceType).ToArray();
            Assert.NotEqual(Pattern(), now);
            Assert.False(ShuffleControl.IsInShuffle);
            // no two neighbours, across or down, share a colour
            for (int y = 0; y < N; y++)
                for (int x = 0; x + 1 < N; x++)
                {
                    Assert.NotEqual(At(x, y).PieceType, At(x + 1, y).PieceType);
                    Assert.NotEqual(At(y, x).PieceType, At(y, x + 1).PieceType);
                }
        }
    }

    [Fact]
    public void ScorePartsFollowTheFormulasAndPassives()
    {
        using (var game = new GameRun())
        {
            var pm = Board(game, Pattern());
            var proxy = UserDataManager.instance.Proxy;
            proxy.PuzzleCharacter = new ApiData.PuzzleCharacter();
            proxy.PuzzleUser = new ApiData.PuzzleUser { score_bonus = 1500 };

            // 100 a piece, doubled for a score piece, then the player's bonus at the end
            var score = pm.gameObject.AddComponent<ScoreProcess>();
            score.AddScore(PIECE_TYPE.RED, PIECE_CATEGORY.NORMAL);
            score.AddScore(PIECE_TYPE.RED, PIECE_CATEGORY.SCORE);
            Assert.Equal(300, score.Score);
            score.FinalScore();
            Assert.Equal(450, score.Score);

            // TimePlus lengthens each turn (the shipped five seconds) by its power
            var master = new MasterData.SkillMaster { name = "TimePlus", lv1_power = 3 };
            var timePlus = new TimePlus();
            timePlus.Prepare(master, 1);
            timePlus.Setup();
            pm.TimeProcessor.ResetTime();
            pm.TimeProcessor.TimerStart();
            game.Wait(7f);
            Assert.False(pm.TimeProcessor.IsEnd());
            game.Wait(1.5f);
            Assert.True(pm.TimeProcessor.IsEnd());

            // AreaBombAppear puts its bombs on the starting board, each good for two blasts
            var appear = new AreaBombAppear();
            appear.Prepare(new MasterData.SkillMaster { name = "AreaBombAppear", lv1_power = 2 }, 1);
            appear.Setup();
            Board(game, Pattern());
            var bombs = PieceUtils.GetAllPieces().Select(v => At((int)v.x, (int)v.y)).Where(p => p.Category == PIECE_CATEGORY.AREA).ToList();
            Assert.Equal(2, bombs.Count);
            Assert.All(bombs, b => Assert.Equal(1, b.Life));
        }
    }

    [Fact]
    public void ASwapThatMakesNoLineGoesBack()
    {
        using (var game = new GameRun())
        {
            var pm = Board(game, Pattern());
            int matches = 0;
            pm.Processor.CallMatchFuntion = () => matches++;
            Swipe(0, 0, 1, 0);
            game.Wait(1.5f);
            Assert.Equal(PIECE_TYPE.RED, At(0, 0).PieceType);
            Assert.Equal(PIECE_TYPE.BLUE, At(1, 0).PieceType);
            Assert.True(pm.Spawner.IsAllIdle());
            Assert.Equal(0, matches);
            Assert.Equal(0, pm.ComboProcessor.Combo);
        }
    }

    [Fact]
    public void TwoLineBombsSwappedTogetherClearACross()
    {
        using (var game = new GameRun())
        {
            var cats = new int[N * N];
            cats[3 + 3 * N] = (int)PIECE_CATEGORY.HLINE;
            cats[4 + 3 * N] = (int)PIECE_CATEGORY.VLINE;
            var pm = Board(game, Pattern(), cats);
            Swipe(3, 3, 1, 0);
            game.Wait(2.5f);
            Assert.All(Enumerable.Range(0, N), i => Assert.Null(At(i, 3)));
            Assert.All(Enumerable.Range(0, N), i => Assert.Null(At(3, i)));
            Assert.NotNull(At(0, 0));
            Assert.Equal(1, pm.MatchProcessor.MixedBombCount[SPECIAL_BOMB.LINE_LINE]);
        }
    }

    [Fact]
    public void ClearedCellsAreRefilledFromAbove()
    {
        using (var game = new GameRun())
        {
            var pm = Board(game, With(Pattern(), P, (0, 0), (1, 0), (2, 1)), null, true);
            var above = At(0, 1);
            Swipe(2, 1, 0, -1);
            Assert.True(Engine.RunUntil(() => pm.MatchProcessor.DeletePieceCount(PIECE_TYPE.PINK) >= 3 && pm.Spawner.IsAllIdle(), 10f));
            Assert.All(PieceUtils.GetAllPieces(), v => Assert.NotNull(At((int)v.x, (int)v.y)));
            Assert.Same(above, At(0, 0));

            // each cell shows one sprite: the one of the type the save reads there
            var saved = pm.Spawner.MakeTypeList();
            Assert.All(PieceUtils.GetAllPieces(), v => Assert.Equal(new[] { PieceSpawner.GetSpriteName(saved[(int)v.x + (int)v.y * N], 0) },
                At((int)v.x, (int)v.y).GetComponentsInChildren<SpriteRenderer>().Where(r => r.enabled && r.sprite != null).Select(r => r.sprite.name)));
        }
    }

    [Fact]
    public void TimePiecesLengthenTheTurnAndTheHintShowsAMoveAfterIdling()
    {
        using (var game = new GameRun())
        {
            var cats = new int[N * N];
            cats[1] = (int)PIECE_CATEGORY.TIME;
            var pm = Board(game, With(Pattern(), P, (0, 0), (1, 0), (2, 1)), cats);

            // nothing touched for a while: the move at the bottom row lights up
            game.Wait(5.5f);
            Assert.All(new[] { (0, 0), (1, 0), (2, 1) }, c => Assert.True(At(c.Item1, c.Item2).transform.Find("PieceHint").gameObject.activeSelf));

            PuzzleDataManager.BonusTime = 0;
            pm.TimeProcessor.ResetTime();
            pm.TimeProcessor.TimerStart();
            Swipe(2, 1, 0, -1);
            game.Wait(6.5f);
            Assert.False(pm.TimeProcessor.IsEnd());
            game.Wait(2f);
            Assert.True(pm.TimeProcessor.IsEnd());
        }
    }

    [Fact]
    public void TheAdventConditionCountsDownAsItsPiecesAreCleared()
    {
        PuzzleDataManager.AdventData = new ApiData.Advent
        {
            type = (int)ADVENT_MODE.PIECE,
            special = new List<int> { 0, 0, 0, 0, 0 },
            detail = new List<ApiData.AdventDetail> { new ApiData.AdventDetail { condition = "4_0", targetAmount = 5 } },
        };
        try
        {
            using (var game = new GameRun())
            {
                Board(game, With(Pattern(), P, (0, 0), (1, 0), (2, 1)));
                // the puzzle screen's condition widget, as the board finds it; no code of the game calls its Init
                var condition = GameObject.Find("AdventCondition").GetComponent<AdventCondition>();
                condition.Init(null, null);
                Assert.Equal("5", condition.AdventViewList[0].Label.text);

                Swipe(2, 1, 0, -1);
                game.Wait(1.5f);
                Assert.Equal("2", condition.AdventViewList[0].Label.text);
                Assert.False(condition.AdventViewList[0].Complete);
            }
        }
        finally
        {
            PuzzleDataManager.AdventData = null;
        }
    }
}
