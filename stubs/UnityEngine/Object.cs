// Stand-in for the Unity engine: objects, game objects, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in memory. Game objects hold a transform and a list of
    /// components. Static Engine calls track root objects, wake components, deliver messages and
    /// destroy objects at the end of the frame. A destroyed object compares equal to null. Unlike
    /// Unity, several lookups that find nothing make blank objects instead of returning null:
    /// GetComponent on blank objects, GameObject.Find and FindGameObjectWithTag do this. Cloner
    /// also fills empty serialized fields with such objects.
    /// </summary>
    public class Object
    {
        static int s_NextId = 1;
        readonly int m_Id = s_NextId++;
        string m_Name = "";
        internal bool m_Destroyed;

        public string name { get { return NameOf(); } set { SetName(value); } }
        internal virtual string NameOf() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Destroyed); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) && IsNull(b)) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.Schedule(t, () => Destroy(obj, 0f));
            else Engine.DestroyAtEndOfFrame(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { m_Destroyed = true; }

        /// <summary>
        /// This marks the root of the target's hierarchy, so a target that is a child keeps its
        /// whole hierarchy; Unity honours only root objects and logs a warning for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Instantiate((Object)original, null, false);
            var tr = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)Instantiate((Object)original, parent, false);
            var tr = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopySerialized(original, copy, new Dictionary<object, object>());
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var clone = Cloner.CloneHierarchy(go, map);
            clone.m_Name = go.name + "(Clone)";
            var pos = clone.transform.position; var rot = clone.transform.rotation;
            if (parent != null) clone.transform.SetParentRaw(parent); else Engine.AddRoot(clone);
            if (worldPositionStays) { clone.transform.position = pos; clone.transform.rotation = rot; }
            clone.m_InScene = true;
            Engine.Awaken(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var root in Engine.Roots())
                foreach (var c in root.GetComponentsInChildren(type, false)) found.Add(c);
            if (type == typeof(GameObject))
                foreach (var root in Engine.Roots()) found.AddRange(root.transform.Walk().Where(t => t.gameObject.activeInHierarchy).Select(t => (Object)t.gameObject));
            var result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_InScene;
        internal bool m_Placeholder;
        /// <summary>A blank object found or made by GameObject.Find: it stands for the scene object of that name, so it answers GetComponent of a game type with the scene's only one.</summary>
        internal bool m_FoundByName;
        internal int m_FillDepth;
        /// <summary>For a blank object made for a field: the fields holding it, as Type.field, nearest first (a list's row template names its rows).</summary>
        internal string[] m_HeldBy;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = typeof(RectTransform).IsAssignableFrom(components.FirstOrDefault() ?? typeof(Transform)) ? new RectTransform() : new Transform();
            m_Transform.Attach(this);
            m_InScene = true;
            Engine.AddRoot(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal static GameObject MakePlaceholder(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.m_Placeholder = true;
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveSelf && (transform.parent == null ? m_InScene : transform.parent.gameObject.activeInHierarchy); } }
        public bool isStatic { get; set; }
        /// <summary>
        /// This is always the active scene, unlike Unity, where an object kept by DontDestroyOnLoad
        /// reports a separate scene of its own.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            m_Components.Add(c);
            if (m_Placeholder) Cloner.FillDefaults(c, this);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        IEnumerable<Component> All() { return new Component[] { transform }.Concat(m_Components.Where(c => !c.m_Destroyed)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        /// <summary>
        /// When nothing matches, this stub may still answer. A blank object found by name returns
        /// the scene's only component of a game type. A blank object adds a component of the
        /// concrete type on demand. Unity returns null in both cases.
        /// </summary>
        public Component GetComponent(Type type)
        {
            var c = All().FirstOrDefault(x => type.IsInstanceOfType(x));
            if (c == null && m_FoundByName && !Engine.IsEngineType(type))
            {
                var existing = FindObjectsOfType(type);
                if (existing.Length == 1) return (Component)existing[0];
            }
            if (c == null && m_Placeholder && typeof(Component).IsAssignableFrom(type) && Engine.Concrete(type) != null)
                c = AddComponent(Engine.Specific(Engine.Concrete(type), m_HeldBy));
            return c;
        }
        public Component GetComponent(string type) { return All().FirstOrDefault(x => x.GetType().Name == type); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return All().OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return All().Where(type.IsInstanceOfType).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        /// <summary>
        /// Where Unity returns null when no child carries the type, a blank object here finds or
        /// makes one, as the comment in the body says.
        /// </summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            // a blank object holds a game component asked for in its children on its first blank child (one its code reached by name), else on a child named after it
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault()
                ?? (m_Placeholder ? (!Engine.IsEngineType(type) ? transform.Children().Select(c => c.gameObject).FirstOrDefault(c => c.m_Placeholder) ?? MakePlaceholder(type.Name, transform) : this).GetComponent(type) : null);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.All()).Where(type.IsInstanceOfType).ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// Inactive objects up the chain are searched too, and a blank object falls back to
        /// GetComponent. Unity's version without includeInactive skips inactive objects and returns
        /// null when nothing matches.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.All().FirstOrDefault(type.IsInstanceOfType); if (c != null) return c; }
            return m_Placeholder ? GetComponent(type) : null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        /// <summary>
        /// includeInactive is ignored, so components on inactive objects are always collected;
        /// Unity leaves them out when it is false.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.All().OfType<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// options is ignored, so a message that no component receives passes silently here; Unity
        /// logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var c in m_Components.ToArray()) Engine.Message(c, methodName, value);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var t in transform.Walk().ToArray()) t.gameObject.SendMessage(methodName, value, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, options);
        }

        /// <summary>
        /// When no object matches, this makes a blank object named after the first path part
        /// instead of returning null as Unity does. A root matched by name is returned even when it
        /// is inactive, while Unity's Find returns only active objects.
        /// </summary>
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string first = path.Split('/')[0];
            foreach (var root in Engine.Roots())
            {
                if (root.name == first)
                {
                    if (path == first) return Found(root);
                    return Found(root.transform.Find(path.Substring(first.Length + 1)).gameObject);
                }
                foreach (var t in root.transform.Walk())
                    if (t.gameObject.activeInHierarchy && t.name == first && path == first) return Found(t.gameObject);
            }
            var made = MakePlaceholder(first, null);
            made.m_FoundByName = true;
            return path == first ? made : made.transform.Find(path.Substring(first.Length + 1)).gameObject;
        }
        static GameObject Found(GameObject go) { if (go.m_Placeholder) go.m_FoundByName = true; return go; }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>A tagged object is made on first use, as GameObject.Find's objects are.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var found = FindGameObjectsWithTag(tag).FirstOrDefault();
            if (found == null) { found = Find(tag); found.tag = tag; }
            return found;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Roots().SelectMany(r => r.transform.Walk()).Select(t => t.gameObject).Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
        /// <summary>
        /// Only a MeshRenderer is added; Unity's primitives also get a MeshFilter holding the
        /// shape's mesh and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            return go;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            bool was = activeInHierarchy;
            foreach (var t in transform.Walk().Reverse().ToArray())
            {
                var g = t.gameObject;
                foreach (var c in g.m_Components.ToArray()) Engine.Kill(c, was && g.activeInHierarchy);
                g.m_Destroyed = true;
                t.m_Destroyed = true;
            }
            transform.Detach();
            Engine.RemoveRoot(this);
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Component : Object
    {
        GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_Enabled;
        internal void Attach(GameObject go) { m_GameObject = go; }
        internal override string NameOf() { return m_GameObject != null ? m_GameObject.name : base.NameOf(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // Destroying a Transform destroys its whole game object here; Unity refuses to destroy
            // a Transform and logs an error.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            Engine.Kill(this, gameObject.activeInHierarchy);
            gameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_EnabledFlag = true;
        public bool enabled
        {
            get { return m_EnabledFlag; }
            set
            {
                if (m_EnabledFlag == value) return;
                m_EnabledFlag = value;
                if (gameObject != null && gameObject.activeInHierarchy && m_Awoken) Engine.SetEnabled(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.m_Name = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Name == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return Make(type, null); }
        /// <summary>A settings asset the engine makes for a serialized field or a Resources path: its values from the data file
        /// named after its class (StreamingAssets/Settings/class.json), where one is shipped.</summary>
        internal static ScriptableObject Asset(Type type)
        {
            var file = System.IO.Path.Combine(Application.streamingAssetsPath, "Settings", type.Name + ".json");
            return Make(type, System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : null);
        }
        static ScriptableObject Make(Type type, string values)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (values != null) JsonUtility.FromJsonOverwrite(values, so);
            // Besides sending Awake and OnEnable, as Unity does, this fills empty serialized
            // fields with blank objects and values; Unity leaves object references null.
            Cloner.FillDefaults(so);
            Engine.Message(so, "Awake", null);
            Engine.Message(so, "OnEnable", null);
            return so;
        }
    }

    /// <summary>Copies what Unity serializes: public or [SerializeField] fields, references into the copied hierarchy remapped.</summary>
    internal static class Cloner
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), true)) return false;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType);
        }
        /// <summary>The field types Unity serializes: primitives, enums, strings, engine objects and value types, [Serializable] types, arrays and lists of them.</summary>
        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneObjects(src, map, pairs);
            foreach (var p in pairs) CopySerialized(p.Key, p.Value, map);
            CopyEngineState(map);
            return root;
        }
        static GameObject CloneObjects(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            Engine.RemoveRoot(go);
            go.m_InScene = false;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Placeholder = src.m_Placeholder;
            go.m_FillDepth = src.m_FillDepth;
            go.m_HeldBy = src.m_HeldBy;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (var c in src.m_Components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.Children())
            {
                var cgo = CloneObjects(child.gameObject, map, pairs);
                cgo.transform.SetParentRaw(go.transform);
            }
            return go;
        }
        /// <summary>Copies the state of engine components (text, sprite, colour, references into the copy ...) as Unity copies what it serializes.</summary>
        static void CopyEngineState(Dictionary<object, object> map)
        {
            foreach (var p in map.ToList())
            {
                if (!(p.Key is Component c) || c is Transform) continue;
                if (c is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
                for (var t = c.GetType(); t != null && t.Assembly == typeof(Object).Assembly && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType) || IsSerializable(f.FieldType)))
                            f.SetValue(p.Value, CopyValue(f.GetValue(c), map));
            }
        }

        internal static void CopySerialized(object src, object dst, Dictionary<object, object> map)
        {
            var t = src.GetType();
            foreach (var f in Fields(t)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsArray)
            {
                var a = (Array)v; var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CopyValue(e, map));
                return list;
            }
            if (IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t);
                CopySerialized(v, copy, map);
                return copy;
            }
            return v;
        }

        /// <summary>Whether the object has an array of scene objects, to which an array of settings beside it runs parallel.</summary>
        static bool HasObjectArray(object target)
        {
            return Fields(target.GetType()).Any(f => f.FieldType.IsArray && (f.FieldType.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType.GetElementType())));
        }

        static object Placeholder(Type t, string name, GameObject owner, string[] heldBy = null)
        {
            if (t == typeof(Sprite)) return Sprite.Placeholder(name);
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : ScriptableObject.Asset(t);
            if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (t == typeof(AudioClip)) return AudioClip.Placeholder(name);
            if (t == typeof(AnimationClip)) return new AnimationClip { name = name };
            if (t == typeof(Material)) return new Material((Shader)null) { name = name };
            if (t == typeof(Font)) return new Font { name = name };
            if (t == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };
            if (owner.m_FillDepth >= Engine.MaxFillDepth || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))) return null;
            var ct = t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t) ? t : Engine.Concrete(t);
            if (ct == null) return null;
            var holder = GameObject.MakePlaceholder(name, owner.transform);
            var child = GameObject.MakePlaceholder(name, holder.transform);
            holder.m_FillDepth = child.m_FillDepth = owner.m_FillDepth + 1;
            child.m_HeldBy = heldBy;
            // the prefab list: an object that starts inactive, one whose holder (or itself) carries a tag, a Text's starting contents, a renderer's sorting order
            var fact = Engine.PrefabFact(heldBy?[0]) ?? "";
            if (fact == "inactive") child.m_ActiveSelf = false;
            if (fact.StartsWith("tag ")) holder.tag = fact.Substring(4);
            if (fact.StartsWith("own tag ")) child.tag = fact.Substring(8);
            if (t == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
            var c = child.AddComponent(ct);
            if (c is UI.Text text && fact.StartsWith("text ")) text.text = fact.Substring(5);
            if (c is Renderer renderer && fact.StartsWith("order ")) renderer.sortingOrder = int.Parse(fact.Substring(6));
            return c;
        }

        /// <summary>The object the prefab list says is wired in another field of the target (or, named Type.field, in a field of
        /// the scene's component of that type, filled first if still empty), as the given type.</summary>
        static object Wired(object target, string field, Type t)
        {
            var dot = field.IndexOf('.');
            if (dot > 0)
            {
                target = Object.FindObjectOfType(Engine.ComponentNamed(field.Substring(0, dot)));
                field = field.Substring(dot + 1);
                FillDefaults(target, ((Component)target).gameObject, field);
            }
            var o = Fields(target.GetType()).First(x => x.Name == field).GetValue(target);
            var go = o as GameObject ?? ((Component)o).gameObject;
            return t == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(t) ? go.transform : (object)go.GetComponent(t);
        }

        static object Setting(Type t, GameObject owner) { var item = Activator.CreateInstance(t); FillDefaults(item, owner); return item; }

        /// <summary>What deserialization leaves in fields a scene or prefab would have set: empty strings, arrays and lists
        /// (an array of components or settings that each carry a kind, a public enum not declared in them, gets one per kind), new serializable objects, blank assets,
        /// and, for engine and game components, a fresh object carrying that component
        /// (inside a blank holder of its own, so that code reaching the field's parent touches the holder, not the owner); only the field named only, if given.</summary>
        internal static void FillDefaults(object target, GameObject owner = null, string only = null)
        {
            var holders = target is Component && owner != null ? owner.m_HeldBy ?? new string[0] : null;
            var ownTypes = new HashSet<Type>();
            foreach (var f in Fields(target.GetType()).Where(x => only == null || x.Name == only))
            {
                if (f.GetValue(target) != null && !(f.GetValue(target) is Object uo && !uo)) continue;
                var heldBy = holders == null ? null : new[] { target.GetType().Name + "." + f.Name }.Concat(holders).ToArray();
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1 || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var items = new List<object>();
                    var kind = typeof(Component).IsAssignableFrom(e) || IsSerializableClass(e) ? Fields(e).FirstOrDefault(k => k.FieldType.IsEnum && k.IsPublic && k.FieldType.DeclaringType != e) : null;
                    if (owner != null && kind != null)
                        foreach (var value in Enum.GetValues(kind.FieldType))
                        {
                            var item = IsSerializableClass(e) ? Setting(e, owner) : Placeholder(e, f.Name + value, owner, heldBy);
                            if (item != null) kind.SetValue(item, value);
                            items.Add(item);
                        }
                    else if (owner != null && typeof(Object).IsAssignableFrom(e))
                        for (int i = 0, n = Engine.PrefabFact(heldBy?[0]) is string count && count.StartsWith("count ") ? int.Parse(count.Substring(6)) : Engine.PlaceholderListLength; i < n; i++) items.Add(Placeholder(e, f.Name + i, owner, heldBy));
                    else if (owner != null && IsSerializableClass(e))
                        for (int i = 0, n = HasObjectArray(target) ? Engine.PlaceholderListLength : Engine.PlaceholderSettingsLength; i < n; i++) items.Add(Setting(e, owner));
                    items.RemoveAll(i => i == null);
                    if (t.IsArray) { var a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); v = a; }
                    else { var l = (IList)Activator.CreateInstance(t); foreach (var i in items) l.Add(i); v = l; }
                }
                else if (IsSerializableClass(t)) v = Setting(t, owner);
                // the first field of an engine component type the object already carries is that component
                else if (owner != null && Engine.IsEngineType(t) && !typeof(Transform).IsAssignableFrom(t) && ownTypes.Add(t) && owner.GetComponents(t).FirstOrDefault() is Component own) v = own;
                else if (owner != null && typeof(Object).IsAssignableFrom(t)) v = Engine.PrefabFact(heldBy?[0]) is string fact && fact.StartsWith("= ") ? Wired(target, fact.Substring(2), t) : Placeholder(t, f.Name, owner, heldBy);
                if (v != null) f.SetValue(target, v);
            }
        }
    }

}
