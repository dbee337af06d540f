using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class QuestTests
{
    readonly ITestOutputHelper output;
    public QuestTests(ITestOutputHelper output) { this.output = output; }

    static readonly string[] Scenes = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "scenes.txt"));

    static void Home(GameRun game)
    {
        PlayerPrefs.SetString("user_id", "1");
        game.Start(Scenes);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Main>() != null, 60f));
        game.Wait(3f);
    }

    [Fact]
    public void Explore()
    {
        using (var game = new GameRun())
        {
            try
            {
                Home(game);
                var stage = new ApiData.Stage { event_id = 1, quest_id = 1, stage_id = 1, difficulty = 0, stamina = 5, name = "x", wave = new List<ApiData.Wave>() };
                PuzzleDataManager.StartPuzzle(GameType.DEFAULT, new StageListItemData { stage = stage });
                game.Wait(2f);
                output.WriteLine(Player.Command("click PopupPuzzleStart.OnOK"));
                game.Wait(15f);
                output.WriteLine(Player.Dump());
            }
            finally
            {
                foreach (var l in game.Log) output.WriteLine(l);
            }
        }
    }
}
