// Stand-in for the Unity engine: built-in components (rendering, camera, sound, animation, particles, canvas).
// Nothing is drawn or heard: they keep the state the game sets, and animations and sounds end at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's built-in components as holders of the state the game sets. Time-based ones
    /// (AudioSource, Animation, ParticleSystem) compare Time.time against the moment Play was
    /// called. Animator keeps its parameters and tells its StateMachineBehaviours of each Play at
    /// once. Camera maps screen to world by orthographic math around its position.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        Material m_Material;
        public Material material { get { return m_Material ?? (m_Material = new Material((Shader)null)); } set { m_Material = value; } }
        /// <summary>
        /// Same object as material, where Unity's material gives each renderer its own copy of the
        /// shared one.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// Always a unit box at the transform's position, not the drawn size.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        /// <summary>
        /// Ignored: no positions are kept.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
    }
    public class TrailRenderer : Renderer { public float time { get; set; } public void Clear() { } }
    public class MeshFilter : Component { public Mesh mesh { get; set; } }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        static Camera s_Main;
        /// <summary>
        /// Never null: when no active camera is tagged MainCamera, one is made, where Unity returns
        /// null.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (s_Main && s_Main.isActiveAndEnabled) return s_Main;
                s_Main = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
                if (s_Main == null) { var go = new GameObject("Main Camera"); go.tag = "MainCamera"; s_Main = go.AddComponent<Camera>(); }
                return s_Main;
            }
        }
        public static Camera current { get { return main; } }
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
        /// <summary>
        /// Uses orthographic mapping whatever orthographic says, and ignores rotation. With
        /// orthographicSize 5 and Screen.height 1000, a pixel is 0.01 units, so the screen centre
        /// maps to the camera's x and y.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.TRS(-transform.position, Quaternion.identity, Vector3.one); } }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
        /// <summary>
        /// The ray always points along +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
        public void Render() { }
    }
    /// <summary>A translation and scale matrix (rotation is not kept: nothing is rendered).</summary>
    public struct Matrix4x4
    {
        public Vector3 translation;
        public Vector3 scale;
        public static Matrix4x4 identity { get { return new Matrix4x4 { scale = Vector3.one }; } }
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { translation = pos, scale = s }; }
    }
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
    /// <summary>Plays nothing: a clip is "playing" until its length in game time has passed (placeholder clips are 0 s long).</summary>
    public class AudioSource : Behaviour
    {
        float m_StartedAt = -1f;
        bool m_Paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public float time { get { return isPlaying ? Time.time - m_StartedAt : 0f; } set { m_StartedAt = Time.time - value; } }
        public bool isPlaying
        {
            get { return m_StartedAt >= 0f && !m_Paused && clip != null && (loop || Time.time - m_StartedAt < clip.length); }
        }
        public void Play() { m_StartedAt = Time.time; m_Paused = false; }
        /// <summary>
        /// The delay is ignored: playback starts now.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        /// <summary>
        /// One-shot sounds play nothing and don't count toward isPlaying.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { m_StartedAt = -1f; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        /// <summary>
        /// Fixed values: speed 1, loop false, and IsTag is always false.
        /// </summary>
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return m_Hash; } }
        public int fullPathHash { get { return m_Hash; } }
        public int nameHash { get { return m_Hash; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash || name.EndsWith("." + m_Hash); }
        public bool IsTag(string tag) { return false; }
    }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>Keeps its parameters and the state last played; every state is already at its end (normalizedTime 1).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        int m_State;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }
        /// <summary>
        /// Not Unity's hash, so numbers taken from Unity won't match names hashed here.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked { int h = 0; foreach (var ch in name) h = h * 31 + ch; return h; }
        }
        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        /// <summary>
        /// Layer and normalizedTime are ignored and the change is instant. Behaviours hear the exit
        /// and enter during this call, where Unity raises them in its animation update.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int old = m_State;
            m_State = stateNameHash;
            StateMachineBehaviour.Notify(this, old, m_State);
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Hash = m_State, normalizedTime = 1f, length = 0f }; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        /// <summary>
        /// A trigger stays set until ResetTrigger or Rebind, where Unity clears it when a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Params.Remove(id); }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(StringToHash(name), out var v) && (bool)v; }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return m_Params.TryGetValue(StringToHash(name), out var v) ? (int)v : 0; }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public float GetFloat(string name) { return m_Params.TryGetValue(StringToHash(name), out var v) ? (float)v : 0f; }
        public void Rebind() { m_Params.Clear(); m_State = 0; }
        public void Update(float deltaTime) { }
        /// <summary>
        /// Makes and attaches a behaviour of that type if none is there, where Unity returns null.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return (T)StateMachineBehaviour.For(this, typeof(T)); }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { var b = GetBehaviour<T>(); return b == null ? new T[0] : new[] { b }; }
    }

    /// <summary>A state machine behaviour lives on an Animator; it hears each state the Animator leaves and enters.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        static readonly Dictionary<Animator, List<StateMachineBehaviour>> s_Attached = new Dictionary<Animator, List<StateMachineBehaviour>>();
        internal static StateMachineBehaviour For(Animator a, Type t)
        {
            if (!s_Attached.TryGetValue(a, out var list)) s_Attached[a] = list = new List<StateMachineBehaviour>();
            var b = list.FirstOrDefault(t.IsInstanceOfType);
            if (b == null && !t.IsAbstract) { b = (StateMachineBehaviour)CreateInstance(t); list.Add(b); }
            return b;
        }
        internal static void Notify(Animator a, int from, int to)
        {
            if (!s_Attached.TryGetValue(a, out var list)) return;
            foreach (var b in list.ToList())
            {
                if (from != 0) b.OnStateExit(a, new AnimatorStateInfo { m_Hash = from, normalizedTime = 1f }, 0);
                b.OnStateEnter(a, new AnimatorStateInfo { m_Hash = to, normalizedTime = 1f }, 0);
            }
        }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        /// <summary>
        /// Never called here.
        /// </summary>
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    /// <summary>Legacy animation: a clip plays for its length in game time (placeholder clips are 0 s long), and, as in Unity, plays on until the frame's animation update (here: the next frame).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        float m_StartedAt = -1f;
        int m_StartedFrame = -1;
        AnimationState m_Playing;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Any name gets a state, made on first use, so the indexer and Play(string) succeed for
        /// clips never added, where Unity gives null or false.
        /// </summary>
        public AnimationState this[string name] { get { return State(name); } }
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out var s))
                m_States[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
            return s;
        }
        public bool isPlaying { get { return m_Playing != null && (Time.frameCount == m_StartedFrame || Time.time - m_StartedAt < m_Playing.length / Mathf.Max(0.0001f, Mathf.Abs(m_Playing.speed))); } }
        public bool IsPlaying(string name) { return isPlaying && m_Playing.name == name; }
        public bool Play() { return Play(clip != null ? clip.name : null); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { m_Playing = State(animation); m_StartedAt = Time.time; m_StartedFrame = Time.frameCount; return m_Playing != null; }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return m_Playing; }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }
        /// <summary>
        /// Rewind and Sample do nothing.
        /// </summary>
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }
        public void AddClip(AnimationClip c, string newName) { m_States[newName] = new AnimationState { name = newName, clip = c }; }
        public void RemoveClip(string name) { m_States.Remove(name); }
        public AnimationClip GetClip(string name) { return State(name).clip; }
        public int GetClipCount() { return m_States.Count; }
        public IEnumerator GetEnumerator() { return m_States.Values.ToList().GetEnumerator(); }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    /// <summary>Emits nothing: a system plays for its duration in game time.</summary>
    public class ParticleSystem : Component
    {
        float m_StartedAt = -1f;
        /// <summary>
        /// Duration starts at 0, not Unity's 5 s, so a system that isn't looping stops counting as
        /// playing at once unless the game sets main.duration.
        /// </summary>
        public ParticleSystem() { main = new MainModule { duration = 0f }; }
        public MainModule main { get; }
        public EmissionModule emission { get; } = new EmissionModule();
        public float duration { get { return main.duration; } }
        public float time { get; set; }
        public int particleCount { get { return 0; } }
        public bool isPlaying { get { return m_StartedAt >= 0f && (main.loop || Time.time - m_StartedAt < main.duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public bool isEmitting { get { return isPlaying; } }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }
        public void Play() { m_StartedAt = Time.time; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { m_StartedAt = -1f; }
        public void Stop(bool withChildren) { Stop(); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(); }
        /// <summary>
        /// Pause, Clear, Emit and Simulate do nothing.
        /// </summary>
        public void Pause() { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public class MainModule
        {
            public float duration { get; set; }
            public bool loop { get; set; }
            public float simulationSpeed { get; set; } = 1f;
            public MinMaxGradient startColor { get; set; }
            public MinMaxCurve startSize { get; set; }
            public MinMaxCurve startLifetime { get; set; }
            public int maxParticles { get; set; } = 1000;
            public bool playOnAwake { get; set; } = true;
        }
        public class EmissionModule { public bool enabled { get; set; } = true; public MinMaxCurve rateOverTime { get; set; } }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
    public class ParticleSystemRenderer : Renderer { }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        Camera m_WorldCamera;
        /// <summary>A canvas made blank draws with the main camera, as the scene's would.</summary>
        public Camera worldCamera
        {
            get { if (m_WorldCamera == null && gameObject.m_Placeholder) m_WorldCamera = Camera.main; return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public bool pixelPerfect { get; set; }
        public Canvas rootCanvas { get { var c = GetComponentsInParent<Canvas>(); return c.Length == 0 ? this : c[c.Length - 1]; } }
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
        /// <summary>
        /// Only the alpha is kept.
        /// </summary>
        public void SetColor(Color color) { m_Alpha = color.a; }
        public bool cull { get; set; }
    }

    public class Collider2D : Behaviour { public bool isTrigger { get; set; } public Vector2 offset { get; set; } }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and time step, unlike Unity's default
        /// force mode.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force; }
    }
    public static class Physics2D { public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f); }
}
