using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the game in the player loop, with its own Assets and persistent folders.</summary>
public sealed class GameRun : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public string Assets { get { return Path.Combine(Root, "Assets"); } }

    public GameRun()
    {
        Directory.CreateDirectory(Assets);
        Application.dataPath = Assets;
        Application.persistentDataPath = Path.Combine(Root, "Persistent");
        Engine.LogHandler = (type, text) => Log.Add(type + ": " + text);
    }

    /// <summary>Writes a file under the run's Assets folder.</summary>
    public void Write(string relativePath, string text)
    {
        var path = Path.Combine(Assets, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    /// <summary>Starts the player on a scene list given as "Scene Component" lines.</summary>
    public void Start(params string[] scenes)
    {
        var list = Path.Combine(Root, "scenes.txt");
        File.WriteAllLines(list, scenes);
        Player.Start(list);
    }

    public void Wait(float seconds) { Engine.Run(seconds); }

    public string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
