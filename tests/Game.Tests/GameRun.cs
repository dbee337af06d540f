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
    /// <summary>
    /// Picked once per test process and shared by every run, like the server started below.
    /// </summary>
    static readonly int s_Port = FreePort();

    static GameRun()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + s_Port + "/");
        GameServer.Serve(s_Port, null);
    }

    static int FreePort()
    {
        // Port 0 makes the OS choose a free port. The probe is stopped so the server can bind that
        // port.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// A fresh folder per run, so no run sees files written by another.
    /// </summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public string Assets { get { return Path.Combine(Root, "Assets"); } }
    public string ServerData { get { return Path.Combine(Root, "ServerData"); } }

    /// <summary>The run starts with the shipped Assets data and the server's default data set.</summary>
    public GameRun()
    {
        // Copy throws if a target file already exists, which a fresh Root rules out.
        Copy(Path.Combine(Repo, "src", "Assets", "StreamingAssets"), Path.Combine(Assets, "StreamingAssets"));
        Copy(Path.Combine(Repo, "src", "Assets", "Resources"), Path.Combine(Assets, "Resources"));
        Copy(Path.Combine(AppContext.BaseDirectory, "data"), ServerData);
        // These are process-wide statics. Test parallelization is off, so only one run points them
        // at its folders at a time.
        GameServer.DataFolder = ServerData;
        // Clears a static flag so an earlier run in the same process does not carry its loaded
        // state over.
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
        // Overwrites any earlier answer. Tests also call this after the game has started, so the
        // file is read when the API is requested.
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

    public static readonly string[] SceneList = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "scenes.txt"));

    /// <summary>Starts the game from the player's scene list as a user made on an earlier run and waits for the home screen.</summary>
    public Main Home()
    {
        // The user must exist before Start so the game logs in instead of beginning the tutorial.
        CryptographicProtection.CreateUser("1", "A1B2C3D4", "M1");
        Start(SceneList);
        Assert.True(Shown<Main>(60f));
        // Gives the home time to fetch its data and begin its popup chain.
        Wait(5f);
        return Find<Main>();
    }

    /// <summary>
    /// FindObjectOfType skips inactive objects, so a hidden component counts as absent.
    /// </summary>
    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

    public static bool Shown<T>(float seconds = 10f) where T : Component { return Engine.RunUntil(() => Find<T>() != null, seconds); }

    public static bool Gone<T>(float seconds = 10f) where T : Component { return Engine.RunUntil(() => Find<T>() == null, seconds); }

    /// <summary>Calls a handler as a button wired in a scene or prefab would (the player's click command).</summary>
    public static void Click(string handler) { Assert.StartsWith("ok", Player.Command("click " + handler)); }

    /// <summary>Types into the field a component holds (the player's input command: "Type.field text").</summary>
    public static void Input(string fieldAndText) { Assert.Equal("ok", Player.Command("input " + fieldAndText)); }

    /// <summary>The value of a component's field (declared in its class or a base class).</summary>
    public static object Field(object owner, string name)
    {
        for (var t = owner.GetType(); t != null; t = t.BaseType)
        {
            // DeclaredOnly plus the walk up BaseType is needed because private fields of a base
            // class are not returned through the derived type.
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(owner);
        }
        // Child then falls back to a child found by name.
        return null;
    }

    /// <summary>A child by path, whose first step may name a serialized field of the owner (the object the scene wired there).</summary>
    public static Transform Child(object owner, string path)
    {
        // Splits at the first slash only, so the rest of the path may hold further slashes.
        var parts = path.Split(new[] { '/' }, 2);
        var value = Field(owner, parts[0]);
        // A path that names no field is looked up as a child, which needs the owner to be a
        // Component.
        var first = value is Component c ? c.transform : value is GameObject g ? g.transform : ((Component)owner).transform.Find(parts[0]);
        return parts.Length == 1 ? first : first.Find(parts[1]);
    }

    /// <summary>What the Text at a child path (see Child) shows.</summary>
    public static string Text(object owner, string path) { return Child(owner, path).GetComponent<Text>().text; }

    /// <summary>Taps the EffectButton at a child path (or the owner's own), as the player's finger would.</summary>
    public static void Press(Component owner, string path = null) { (path == null ? owner.transform : Child(owner, path)).GetComponent<EffectButton>().OnPointerClick(null); }

    /// <summary>
    /// activeSelf ignores the parents, so an object under an inactive parent still counts as
    /// active.
    /// </summary>
    public static bool Active(object owner, string path) { return Child(owner, path).gameObject.activeSelf; }

    public void Dispose()
    {
        Engine.Reset();
        // A folder that is still locked is left behind and does not fail the test.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
