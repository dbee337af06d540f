// Stand-in for the Unity engine: assets, Resources, asset bundles and scenes.
// No art, sound or prefab files exist: a prefab is a blank object carrying the component named after it,
// art and sound are blank placeholders named after the path asked for; text assets are read from files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's asset types and loaders. Resources and AssetBundle hand out placeholders
    /// made on request, and read real bytes only for text assets. SceneManager swaps scenes by
    /// building a root object that carries the component named in the player's scene list.
    /// Resources.Load caches by path and type until the engine resets. Asset bundles are folders of
    /// files.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4, RGB24 = 3 }
    public sealed class Texture2D : Texture
    {
        byte[] m_Data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Stores the bytes without decoding them, so width and height stay as made and any
        /// non-empty data counts as success; Unity decodes PNG or JPG data and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data) { m_Data = data; return data != null && data.Length > 0; }
        /// <summary>
        /// Hands back the bytes LoadImage got, or an empty array, where Unity encodes the texture's
        /// pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return m_Data ?? new byte[0]; }
        public void Apply() { }
        /// <summary>
        /// Always white, and SetPixel keeps nothing, where Unity reads and writes pixel data.
        /// </summary>
        public Color GetPixel(int x, int y) { return Color.white; }
        public void SetPixel(int x, int y, Color color) { }
    }
    public sealed class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
        internal static Sprite Placeholder(string name) { return new Sprite { name = name, texture = new Texture2D(2, 2) { name = name }, rect = new Rect(0, 0, 2, 2) }; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, where Unity returns null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source.m_Values) m_Values[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }
        public int renderQueue { get; set; }
        public void SetMatrix(string name, Matrix4x4 value) { m_Values[name] = value; }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetFloat(int id, float value) { m_Values[id.ToString()] = value; }
        public float GetFloat(string name) { return m_Values.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetInt(string name, int value) { m_Values[name] = value; }
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; m_Values[name] = value; }
        public Color GetColor(string name) { return m_Values.TryGetValue(name, out var v) ? (Color)v : color; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        /// <summary>
        /// True for any name, where Unity answers false for a property the shader lacks; keywords
        /// are not kept.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }
    public sealed class Font : Object { }
    public sealed class Mesh : Object { }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get { return new AnimationClip[0]; } } }
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public bool legacy { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        /// <summary>
        /// Fixed values, not read from any audio data.
        /// </summary>
        public int samples { get { return 0; } }
        public int channels { get { return 2; } }
        public int frequency { get { return 44100; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        internal static AudioClip Placeholder(string name) { return new AudioClip { name = name }; }
    }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioType { UNKNOWN = 0, OGGVORBIS = 14, MPEG = 13, WAV = 20 }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", "" };
        static Resources() { Engine.Resetting += () => s_Cache.Clear(); }

        /// <summary>Folder of the game's Resources: the Resources folder under Application.dataPath.</summary>
        public static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// Unlike Unity, which returns null for a path with no asset, this makes a placeholder for
        /// most types (see Make); a cached entry is reused only while it still tests true.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var key = (path, type);
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            var asset = Make(path, type);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        /// <summary>Makes the asset a path names: a text asset from its file, a ScriptableObject of its type (a settings asset),
        /// a prefab carrying the component named after it, or a blank sprite, texture, clip or material.</summary>
        public static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path.TrimEnd('/'));
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                foreach (var ext in s_TextExtensions)
                {
                    var file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
                return null;
            }
            if (type == typeof(Sprite)) return Sprite.Placeholder(path);
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = path };
            if (type == typeof(AudioClip)) return AudioClip.Placeholder(path);
            if (type == typeof(Material)) return new Material((Shader)null) { name = path };
            if (type == typeof(Font)) return new Font { name = path };
            if (type == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = path };
            if (type == typeof(AnimationClip)) return new AnimationClip { name = path };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.Asset(type); so.name = name; return so;
            }
            if (type == typeof(Object) || type == typeof(ScriptableObject))
            {
                var soType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                    .FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract);
                if (soType != null) { var so = ScriptableObject.Asset(soType); so.name = name; return so; }
            }
            var prefab = Prefab(name);
            if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
            if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type) ?? (Engine.Concrete(type) != null ? prefab.AddComponent(Engine.Concrete(type)) : null);
            return null;
        }
        static IEnumerable<Type> SafeTypes(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>A prefab asset: outside the scene, carrying the component named after it (or the one the prefab list names).</summary>
        internal static GameObject Prefab(string name)
        {
            var go = GameObject.MakePlaceholder(name, null);
            Engine.RemoveRoot(go);
            go.m_InScene = false;
            var type = Engine.ComponentNamed(Engine.PrefabFact(name) ?? name);
            if (type != null) go.AddComponent(type);
            return go;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Folder, path);
            // a sprite sheet's placeholder is a folder of empty files named after its sprites
            if (type == typeof(Sprite))
                return (Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).Select(Path.GetFileNameWithoutExtension)
                    : Enumerable.Range(0, Engine.PlaceholderListLength).Select(i => path + "/" + i)).Select(n => (Object)Sprite.Placeholder(n)).ToArray();
            if (!typeof(TextAsset).IsAssignableFrom(type)) return new Object[0];
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => (Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        /// <summary>
        /// Completes at once: the asset is loaded before the request is returned.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }
        /// <summary>
        /// Does nothing here, and UnloadUnusedAssets finishes at once.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>An asset bundle: a folder named after the bundle, under Application.streamingAssetsPath/AssetBundles.</summary>
    public class AssetBundle : Object
    {
        internal string m_Folder;
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        public static string Root { get { return Path.Combine(Application.streamingAssetsPath, "AssetBundles"); } }
        /// <summary>
        /// Any path gives a new bundle, even when its folder is missing or the same bundle is
        /// already loaded, where Unity returns null in those cases.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            var folder = Path.IsPathRooted(path) ? path : Path.Combine(Root, path);
            var b = new AssetBundle { m_Folder = folder, name = Path.GetFileName(path) };
            s_Loaded.Add(b);
            return b;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }
        /// <summary>
        /// Ignores the bytes; the bundle has no folder, so only Resources placeholders come out of
        /// it.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { m_Folder = "" }; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) }; }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return s_Loaded.ToList(); }
        public T LoadAsset<T>(string assetName) where T : Object { return (T)LoadAsset(assetName, typeof(T)); }
        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public Object LoadAsset(string assetName, Type type)
        {
            if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
            {
                var file = Directory.Exists(m_Folder) ? Directory.GetFiles(m_Folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileNameWithoutExtension(assetName), StringComparison.OrdinalIgnoreCase)) : null;
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                if (type != typeof(Object)) return null;
            }
            return Resources.Make(assetName, type == typeof(Object) ? typeof(GameObject) : type);
        }
        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object { return new AssetBundleRequest { asset = LoadAsset(assetName, typeof(T)) }; }
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type) { return new AssetBundleRequest { asset = LoadAsset(assetName, type) }; }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type)
        {
            if (!Directory.Exists(m_Folder)) return new Object[0];
            return Directory.GetFiles(m_Folder).OrderBy(f => f).Select(f => LoadAsset(Path.GetFileNameWithoutExtension(f), type)).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// Lowercased file names with extensions, where Unity lists full lowercase asset paths.
        /// </summary>
        public string[] GetAllAssetNames() { return Directory.Exists(m_Folder) ? Directory.GetFiles(m_Folder).Select(f => Path.GetFileName(f).ToLowerInvariant()).ToArray() : new string[0]; }
        public bool Contains(string name) { return GetAllAssetNames().Any(n => Path.GetFileNameWithoutExtension(n) == name.ToLowerInvariant()); }
        public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        public GameObject[] GetRootGameObjects() { return Engine.Roots().Where(r => !r.m_DontDestroy).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.buildIndex == b.buildIndex && a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return buildIndex; }
    }

    /// <summary>Loads scenes from the player's scene list: a scene is a root object carrying the component its list entry names.</summary>
    public static class SceneManager
    {
        static (string scene, string component)[] s_List = new (string, string)[0];
        static Scene s_Active;
        static (int index, AsyncOperation op)? s_Pending;
        internal static float s_LoadTime;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        static SceneManager() { Engine.Resetting += () => s_Pending = null; }

        /// <summary>Set by the player: the scenes in build order, each with the component its root carries.</summary>
        public static void SetSceneList(IEnumerable<(string scene, string component)> list)
        {
            s_List = list.ToArray();
            Engine.s_BeforeFrame -= LoadPending;
            Engine.s_BeforeFrame += LoadPending;
        }
        public static int sceneCountInBuildSettings { get { return s_List.Length; } }
        /// <summary>
        /// Only one scene is ever loaded here: sceneCount is 1 and GetSceneAt ignores its index.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return s_Active; }
        public static Scene GetSceneAt(int index) { return s_Active; }
        public static Scene GetSceneByName(string name) { int i = IndexOf(name); return i < 0 ? new Scene() : new Scene { name = s_List[i].scene, buildIndex = i }; }
        static int IndexOf(string name) { return Array.FindIndex(s_List, s => string.Equals(s.scene, name, StringComparison.OrdinalIgnoreCase)); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored: the load always replaces the scene, and sceneLoaded reports Single.
        /// The load runs in the engine's before-frame step once allowSceneActivation is true, and a
        /// newer request replaces a pending one.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_List.Length)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the scene list");
                return null;
            }
            bool done = false;
            var op = new AsyncOperation();
            op.m_IsDone = () => done;
            s_Pending = (sceneBuildIndex, op);
            op.m_IsDone = () => s_Pending == null || s_Pending.Value.op != op;
            return op;
        }
        /// <summary>
        /// Does nothing and finishes at once.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return new AsyncOperation(); }

        static void LoadPending()
        {
            if (s_Pending == null || !s_Pending.Value.op.allowSceneActivation) return;
            int index = s_Pending.Value.index;
            s_Pending = null;
            Load(index);
        }

        /// <summary>Replaces the scene now: the objects not kept across loads go, the scene's root comes.</summary>
        public static void Load(int index)
        {
            var old = s_Active;
            Engine.UnloadScene();
            if (old.name != null) sceneUnloaded?.Invoke(old);
            s_Active = new Scene { name = s_List[index].scene, buildIndex = index };
            s_LoadTime = Time.time;
            var root = GameObject.MakePlaceholder(s_List[index].scene, null);
            var type = Engine.ComponentNamed(s_List[index].component);
            if (type != null) root.AddComponent(type);
            else Debug.LogWarning("Scene " + s_List[index].scene + ": no component " + s_List[index].component + " in the build");
            activeSceneChanged?.Invoke(old, s_Active);
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }
    }
}
