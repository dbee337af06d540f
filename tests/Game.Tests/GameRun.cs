using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the game in the player loop, with its own Assets, persistent and server data folders.</summary>
public sealed class GameRun : IDisposable
{
    static readonly int s_Port = FreePort();

    static GameRun()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + s_Port + "/");
        GameServer.Serve(s_Port, null);
    }

    static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public string Assets { get { return Path.Combine(Root, "Assets"); } }
    public string ServerData { get { return Path.Combine(Root, "ServerData"); } }

    /// <summary>The run starts with the shipped Assets data and the server's default data set.</summary>
    public GameRun()
    {
        Copy(Path.Combine(Repo, "src", "Assets", "StreamingAssets"), Path.Combine(Assets, "StreamingAssets"));
        Copy(Path.Combine(Repo, "src", "Assets", "Resources"), Path.Combine(Assets, "Resources"));
        Copy(Path.Combine(AppContext.BaseDirectory, "data"), ServerData);
        GameServer.DataFolder = ServerData;
        AudioManager.Loaded = false;
        Application.dataPath = Assets;
        Application.persistentDataPath = Path.Combine(Root, "Persistent");
        Engine.LogHandler = (type, text) => Log.Add(type + ": " + text);
    }

    static string Repo
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "Assets"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    static void Copy(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    /// <summary>Sets what the server answers for one API (its api_return, or a whole file with envelope fields).</summary>
    public void Serve(string api, string json)
    {
        File.WriteAllText(Path.Combine(ServerData, api + ".json"), json);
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

    /// <summary>A child by path, whose first step may name a serialized field of the owner (the object the scene wired there).</summary>
    public static Transform Child(Component owner, string path)
    {
        var parts = path.Split(new[] { '/' }, 2);
        System.Reflection.FieldInfo field = null;
        for (var t = owner.GetType(); t != null && field == null; t = t.BaseType)
            field = t.GetField(parts[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
        var value = field == null ? null : field.GetValue(owner);
        var first = value is Component c ? c.transform : value is GameObject g ? g.transform : owner.transform.Find(parts[0]);
        return parts.Length == 1 ? first : first.Find(parts[1]);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
