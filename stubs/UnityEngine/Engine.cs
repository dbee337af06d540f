// Stand-in for the Unity engine: the frame loop, life cycle messages, coroutines, Invoke and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The player's side of the engine stand-in: runs frames and holds the scene objects.</summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by this fixed step, so deltaTime is always one thirtieth
        /// of a second times timeScale, whereas Unity measures each frame's real length.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        internal const int MaxFillDepth = 6;
        /// <summary>How many blank entries an array or list of objects that a scene or prefab would fill gets.</summary>
        public const int PlaceholderListLength = 10;
        /// <summary>How many entries an array or list of serializable settings gets, unless it runs beside an array of objects.</summary>
        public const int PlaceholderSettingsLength = 2;
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Component> s_ToStart = new List<Component>();
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly Dictionary<string, Type> s_TypeByName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly List<KeyValuePair<AsyncOperation, Action<AsyncOperation>>> s_Watchers = new List<KeyValuePair<AsyncOperation, Action<AsyncOperation>>>();
        internal static void WhenDone(AsyncOperation op, Action<AsyncOperation> call) { s_Watchers.Add(new KeyValuePair<AsyncOperation, Action<AsyncOperation>>(op, call)); }
        internal static Action s_BeforeFrame;
        public static Action Resetting;

        /// <summary>Where Debug.Log goes; the player prints it, tests may read it.</summary>
        public static Action<LogType, string> LogHandler = (type, text) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);

        class Timer { public object owner; public string name; public Action action; public float due; public float repeat; }

        internal static IEnumerable<GameObject> Roots() { return s_Roots.Where(r => !r.m_Destroyed).ToList(); }
        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        public static IEnumerable<GameObject> RootObjects { get { return Roots(); } }

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, end of frame, destruction.</summary>
        public static void Frame()
        {
            Networking.UnityWebRequest.WaitInFlight();
            Time.Advance(FrameStep);
            s_BeforeFrame?.Invoke();
            foreach (var w in s_Watchers.Where(w => w.Key.isDone).ToList()) { s_Watchers.Remove(w); w.Value(w.Key); }
            RunStarts();
            // No FixedUpdate or OnGUI messages are sent in this stub's frame; only Start, Update
            // and LateUpdate reach components, unlike Unity, which also calls FixedUpdate on its
            // fixed timestep.
            foreach (var b in Behaviours()) Message(b, "Update", null);
            ResumeCoroutines(false);
            RunTimers();
            foreach (var b in Behaviours()) Message(b, "LateUpdate", null);
            ResumeCoroutines(true);
            FlushDestroy();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameStep - 1e-4f));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds or the game time runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t <= maxSeconds; t += FrameStep) { if (condition()) return true; Frame(); }
            return condition();
        }

        /// <summary>Forgets every object and timer; the start of a fresh run.</summary>
        public static void Reset()
        {
            foreach (var r in Roots()) r.DestroyNow();
            s_Roots.Clear(); s_ToStart.Clear(); s_Running.Clear(); s_Timers.Clear(); s_ToDestroy.Clear();
            Time.Reset();
            Resetting?.Invoke();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var r in Roots())
                foreach (var t in r.transform.Walk())
                    if (t.gameObject.activeInHierarchy)
                        foreach (var c in t.gameObject.m_Components)
                            if (c is MonoBehaviour mb && mb.m_Started && mb.enabled && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        static void RunStarts()
        {
            while (s_ToStart.Count > 0)
            {
                var batch = s_ToStart.ToList();
                s_ToStart.Clear();
                foreach (var c in batch)
                {
                    if (c.m_Destroyed || c.m_Started) continue;
                    if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
                    c.m_Started = true;
                    Message(c, "Start", null);
                }
            }
        }

        /// <summary>Wakes every active object in the hierarchy under go (Awake, OnEnable).</summary>
        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var t in go.transform.Walk().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_Components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Cloner.FillDefaults(c, c.gameObject);
                Message(c, "Awake", null);
                if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
            }
            if (!(c is Behaviour b) || b.enabled) Enable(c);
        }
        static void Enable(Component c)
        {
            if (c.m_Enabled) return;
            c.m_Enabled = true;
            Message(c, "OnEnable", null);
            if (!c.m_Started && !s_ToStart.Contains(c)) s_ToStart.Add(c);
        }
        static void Disable(Component c)
        {
            if (!c.m_Enabled) return;
            c.m_Enabled = false;
            Message(c, "OnDisable", null);
        }
        internal static void SetEnabled(Behaviour b, bool value) { if (value) Enable(b); else Disable(b); }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) { Awaken(go); return; }
            foreach (var t in go.transform.Walk().ToList())
                foreach (var c in t.gameObject.m_Components.ToList())
                {
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    Disable(c);
                }
        }

        internal static void Kill(Component c, bool wasActive)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
            if (wasActive) Disable(c);
            if (c.m_Awoken) Message(c, "OnDestroy", null);
            c.m_Destroyed = true;
        }

        internal static void DestroyAtEndOfFrame(Object o) { if (!s_ToDestroy.Contains(o)) s_ToDestroy.Add(o); }
        static void FlushDestroy()
        {
            var list = s_ToDestroy.ToList();
            s_ToDestroy.Clear();
            foreach (var o in list) o.DestroyNow();
        }

        /// <summary>Unloads the scene objects that are not kept across loads.</summary>
        internal static void UnloadScene()
        {
            foreach (var r in Roots()) if (!r.m_DontDestroy) r.DestroyNow();
        }

        // --- messages -------------------------------------------------------------------------
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return s_Methods[key] = m;
        }

        /// <summary>Calls a message method (Awake, Start, Update, ...) if the object has one; an IEnumerator result runs as a coroutine.</summary>
        internal static void Message(object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, arg == null ? 0 : 1) ?? (arg != null ? null : FindMethod(target.GetType(), name, 1));
            if (m == null) return;
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                var result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        // --- coroutines -----------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine(owner, routine) { m_Name = name };
            owner.m_Coroutines.Add(c);
            s_Running.Add(c);
            c.Step();
            return c;
        }
        internal static void Forget(Coroutine c) { s_Running.Remove(c); c.m_Owner.m_Coroutines.Remove(c); }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Running.ToList())
                if (!c.m_Done && c.m_EndOfFrame == endOfFrame && c.m_StartFrame != Time.frameCount && c.Ready()) c.Step();
        }

        // --- timers ---------------------------------------------------------------------------
        internal static void Schedule(float delay, Action action)
        {
            s_Timers.Add(new Timer { action = action, due = Time.time + delay, repeat = -1f });
        }
        internal static void Invoke(MonoBehaviour owner, string name, float delay, float repeat)
        {
            var m = FindMethod(owner.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
            s_Timers.Add(new Timer { owner = owner, name = name, action = () => Message(owner, name, null), due = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name) { s_Timers.RemoveAll(t => t.owner == owner && (name == null || t.name == name)); }
        internal static bool IsInvoking(MonoBehaviour owner, string name) { return s_Timers.Any(t => t.owner == owner && (name == null || t.name == name)); }
        static void RunTimers()
        {
            foreach (var t in s_Timers.Where(t => t.due <= Time.time + 1e-5f).OrderBy(t => t.due).ToList())
            {
                if (t.owner is Object o && !o) { s_Timers.Remove(t); continue; }
                if (t.repeat > 0f) t.due += t.repeat; else s_Timers.Remove(t);
                try { t.action(); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        // --- types by name --------------------------------------------------------------------
        /// <summary>The component class named like a scene or prefab (case ignored), from the loaded assemblies.</summary>
        public static Type ComponentNamed(string name)
        {
            if (s_TypeByName.TryGetValue(name, out var found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition
                        && (found == null || t.Namespace == null))
                        found = t;
            }
            return s_TypeByName[name] = found;
        }
        static readonly Dictionary<string, string> s_PrefabFacts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Set by the player: what prefabs hold that the generic rules cannot guess, each a prefab's name or a Type.field, then its fact.</summary>
        public static void SetPrefabList(IEnumerable<(string key, string fact)> list)
        {
            s_PrefabFacts.Clear();
            foreach (var (key, fact) in list) s_PrefabFacts[key] = fact;
        }
        internal static string PrefabFact(string key) { return key != null && s_PrefabFacts.TryGetValue(key, out var fact) ? fact : null; }

        /// <summary>The subclass of a game component type that a blank template held by other components stands for: the one
        /// the prefab list names for a field holding it, else the one whose name shares the longest start with a holder's
        /// (a FriendEndlessList's rows are FriendListItems).</summary>
        internal static Type Specific(Type t, string[] heldBy)
        {
            if (t == null || heldBy == null || IsEngineType(t)) return t;
            foreach (var field in heldBy)
                if (PrefabFact(field) is string fact && ComponentNamed(fact) is Type named && t.IsAssignableFrom(named)) return named;
            Type best = t; int bestLength = 3;
            foreach (var c in t.Assembly.GetTypes())
            {
                if (c.IsAbstract || !t.IsAssignableFrom(c) || c == t) continue;
                foreach (var field in heldBy)
                {
                    var h = field.Substring(0, field.IndexOf('.'));
                    int n = 0;
                    while (n < c.Name.Length && n < h.Length && c.Name[n] == h[n]) n++;
                    if (n > bestLength) { best = c; bestLength = n; }
                }
            }
            return best;
        }
        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }
        internal static Type Concrete(Type t)
        {
            if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
            if (t == typeof(UI.Selectable)) return typeof(UI.Button);
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(Behaviour) || t == typeof(Component) || t == typeof(MonoBehaviour)) return null;
            return t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition ? null : t;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Yielding this resumes the coroutine in the next frame's Update pass, like yielding null,
    /// rather than after FixedUpdate as in Unity.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone = () => true;
        public bool isDone { get { return m_IsDone(); } }
        /// <summary>
        /// Progress here is only 0 or 1, while Unity reports fractions during a load and stops at
        /// 0.9 while allowSceneActivation is false.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// This value is stored, but isDone never reads it in this stub, so setting it to false
        /// does not hold back completion as it does in Unity.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// Removing a handler is ignored in this stub, unlike Unity, where it unsubscribes. A
        /// handler added after the operation has finished runs at the start of a later Frame call
        /// rather than at once.
        /// </summary>
        public event Action<AsyncOperation> completed { add { Engine.WhenDone(this, value); } remove { } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal string m_Name;
        internal bool m_Done, m_EndOfFrame;
        internal int m_StartFrame = -1;
        Func<bool> m_Ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; m_Stack.Push(routine); }
        internal bool Ready() { return m_Ready == null || m_Ready(); }
        internal void Stop() { m_Done = true; Engine.Forget(this); }

        internal void Step()
        {
            m_Ready = null; m_EndOfFrame = false;
            while (!m_Done)
            {
                if (!m_Owner) { Stop(); return; }
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                m_StartFrame = Time.frameCount;
                switch (y)
                {
                    case null: return;
                    case WaitForSeconds w: { float until = Time.time + w.m_Seconds - 1e-5f; m_Ready = () => Time.time >= until; return; }
                    case WaitForEndOfFrame _: m_EndOfFrame = true; m_StartFrame = -1; return;
                    case Coroutine c: m_Ready = () => c.m_Done; return;
                    case AsyncOperation op: m_Ready = () => op.isDone; return;
                    case CustomYieldInstruction ci: if (!ci.keepWaiting) continue; m_Ready = () => !ci.keepWaiting; return;
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                    // Any other yielded value, including WaitForFixedUpdate and a plain
                    // YieldInstruction, resumes the coroutine in the next frame's Update pass,
                    // just as null does.
                    default: return;
                }
            }
        }
    }

    public static class Time
    {
        static float s_Time, s_Unscaled;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get { return s_Time; } }
        public static float timeSinceLevelLoad { get { return s_Time - SceneManagement.SceneManager.s_LoadTime; } }
        public static float unscaledTime { get { return s_Unscaled; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// In this stub this is the current deltaTime itself, not the smoothed average of recent
        /// frames that Unity returns.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This returns unscaled game time built from fixed frame steps, so it moves only when
        /// frames run, unlike Unity, where it follows the wall clock. WaitForSecondsRealtime
        /// therefore waits in frames here.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Unscaled; } }
        /// <summary>
        /// Advance never clamps deltaTime to this value in this stub, unlike Unity, which caps
        /// deltaTime at it.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            s_Unscaled += step;
            s_Time += deltaTime;
        }
        /// <summary>
        /// frameCount is left unchanged by this reset. The unscaled delta and timeScale also keep
        /// their values.
        /// </summary>
        internal static void Reset() { s_Time = 0; s_Unscaled = 0; deltaTime = 0; }
    }
}
