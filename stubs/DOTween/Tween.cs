// Part of the stand-in for DOTween (DG.Tweening), written for this project: tweens, tweeners and sequences.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    /// <summary>Anything that plays on the timeline: a tweener or a sequence.
    /// Order of callbacks in one update: OnStart (once, after the delay), the value, OnUpdate, OnStepComplete per loop, OnComplete, OnKill.</summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-5f;
        internal object target, id;
        internal float delay, duration, elapsedDelay, position;
        internal int loops = 1, completedLoops, createdFrame;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, ignoreTimeScale, active = true, delayDone, startupDone, playedOnce, isComplete;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;
        internal Sequence parent;
        List<Coroutine> m_Waiters;

        internal Tween() { createdFrame = Time.frameCount; }

        /// <summary>Length of all loops (infinite loops: infinity); what a sequence reserves for this tween.</summary>
        internal float Full { get { return duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops; } }
        internal bool TargetGone { get { return target is UnityEngine.Object o && !o; } }

        internal virtual void Startup() { }
        /// <summary>Puts the target where the tween is at: loop index and time inside that loop.</summary>
        internal abstract void Apply(int loop, float loopTime, bool callbacks);

        internal void Advance(float dt)
        {
            if (!active) return;
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Eps) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                delayDone = true;
            }
            Goto(position + dt, true);
        }

        /// <summary>Moves to a time (after the delay, over all loops), applying the value and, if asked, firing callbacks.</summary>
        internal void Goto(float to, bool callbacks)
        {
            if (!active) return;
            if (TargetGone) { Kill(false, false); return; }
            if (!startupDone) { startupDone = true; if (!Safely(Startup)) return; }
            if (callbacks && !playedOnce) { playedOnce = true; Call(onStart); if (!active) return; }
            int prevLoops = completedLoops;
            bool wasComplete = isComplete;
            float full = Full;
            isComplete = to >= full - Eps;
            int loop; float loopTime;
            if (isComplete)
            {
                to = full; completedLoops = Math.Max(1, loops); loop = completedLoops - 1; loopTime = duration;
            }
            else
            {
                to = Math.Max(0f, to);
                completedLoops = (int)Math.Floor((to + Eps) / duration);
                loop = completedLoops; loopTime = Mathf.Clamp(to - loop * duration, 0f, duration);
            }
            position = to;
            if (!Safely(() => Apply(loop, loopTime, callbacks)) || !active) return;
            if (callbacks)
            {
                Call(onUpdate);
                for (int i = prevLoops; i < completedLoops && active; i++) Call(onStepComplete);
                if (isComplete && !wasComplete && active) Call(onComplete);
            }
            if (isComplete && active)
            {
                ReleaseWaiters();
                if (parent == null) Kill(false, true);
            }
        }

        /// <summary>Goes to the end (all loops), firing the callbacks on the way.</summary>
        internal void DoComplete()
        {
            if (!active || parent != null || loops < 0) return;
            delayDone = true;
            Goto(Full, true);
        }

        internal void Kill(bool complete, bool callbacks)
        {
            if (!active) return;
            if (complete) { DoComplete(); if (!active) return; }
            active = false;
            DOTween.s_Tweens.Remove(this);
            ReleaseWaiters();
            if (callbacks) Call(onKill);
            if (this is Sequence s) s.KillChildren(callbacks);
        }

        internal Coroutine AddWaiter()
        {
            if (!active || isComplete) return null;
            var c = DOTween.Runner.StartCoroutine(Forever());
            (m_Waiters ?? (m_Waiters = new List<Coroutine>())).Add(c);
            return c;
        }
        static System.Collections.IEnumerator Forever() { while (true) yield return null; }
        void ReleaseWaiters()
        {
            if (m_Waiters == null) return;
            foreach (var c in m_Waiters) if (c != null && DOTween.Runner) DOTween.Runner.StopCoroutine(c);
            m_Waiters = null;
        }

        /// <summary>Runs a step that touches the target; if it throws (the target went away), the tween stops, as DOTween's safe mode does.</summary>
        bool Safely(Action step)
        {
            try { step(); return true; }
            catch (Exception e)
            {
                if (!TargetGone) Debug.LogWarning("DOTween: a tween's target or value went missing (" + e.Message + "): the tween was killed");
                Kill(false, false);
                return false;
            }
        }
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>A tween that changes one value from a start to an end.</summary>
    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
        /// <summary>Normalized, eased time inside a loop: Yoyo's odd loops run backwards.</summary>
        internal float Eased(int loop, float loopTime, out float raw)
        {
            raw = duration > 0f ? loopTime / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) raw = 1f - raw;
            return raw >= 1f ? 1f : raw <= 0f ? 0f : EaseCurve.Evaluate(ease, raw);
        }
    }

    /// <summary>Tweens a value of type T reached through a getter and a setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> m_Get; readonly Action<T> m_Set;
        readonly Func<T, T, float, T> m_Lerp; readonly Func<T, T, T> m_Add;
        internal T start, end, final;
        internal Func<T, T> snap;          // rounding for snapping
        internal Func<T, T, T> routeEnd;   // picks the end actually lerped to (shortest rotation), the final value stays as asked
        bool m_FromSet;

        internal TweenerCore(object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target; m_Get = get; m_Set = set; end = endValue; this.duration = Math.Max(0f, duration); m_Lerp = lerp; m_Add = add;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (!m_FromSet) { start = m_Get(); if (isRelative) end = m_Add(start, end); }
            final = end;
            if (routeEnd != null) end = routeEnd(start, end);
        }

        internal override void SetFrom(bool relative)
        {
            if (startupDone) return;
            var current = m_Get();
            start = relative || isRelative ? m_Add(current, end) : end;
            end = current;
            m_FromSet = true;
            Set(start);
        }

        internal override void Apply(int loop, float loopTime, bool callbacks)
        {
            float e = Eased(loop, loopTime, out float raw);
            if (loopType == LoopType.Incremental && loop > 0) Set(m_Lerp(start, end, loop + e));
            else Set(raw >= 1f ? final : raw <= 0f ? start : m_Lerp(start, end, e));
        }
        void Set(T v) { m_Set(snap != null ? snap(v) : v); }
    }

    /// <summary>Shakes or punches a transform's local position around where it was, ending back there.</summary>
    internal sealed class OffsetTweener : Tweener
    {
        readonly Transform m_Transform; readonly Func<float, Vector3> m_Offset; readonly bool m_Snap;
        Vector3 m_Start;
        internal OffsetTweener(Transform t, float duration, Func<float, Vector3> offset, bool snapping)
        {
            target = t; m_Transform = t; this.duration = Math.Max(0f, duration); m_Offset = offset; m_Snap = snapping; ease = Ease.Linear;
            DOTween.Add(this);
        }
        internal override void Startup() { m_Start = m_Transform.localPosition; }
        internal override void SetFrom(bool relative) { }
        internal override void Apply(int loop, float loopTime, bool callbacks)
        {
            float e = Eased(loop, loopTime, out float raw);
            var v = raw >= 1f || raw <= 0f ? m_Start : m_Start + m_Offset(e);
            m_Transform.localPosition = m_Snap ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }

    /// <summary>A timeline of tweens, intervals and callbacks.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback call; public float End { get { return tween == null ? at : at + tween.Full; } } }
        List<Item> m_Items = new List<Item>();
        float m_LastInsert, m_At = -1f;
        int m_Loop;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        bool Locked { get { return startupDone || !active; } }
        internal Sequence Insert(float at, Tween t)
        {
            if (Locked || t == null || !t.active || t.parent != null || t.startupDone || t == this) return this;
            DOTween.s_Tweens.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            at += t.delay;
            t.delay = t.elapsedDelay = 0f; t.delayDone = true;
            m_LastInsert = at;
            m_Items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.Full);
            return this;
        }
        internal Sequence Join(Tween t) { return Insert(m_LastInsert, t); }
        internal Sequence AddInterval(float interval, bool prepend)
        {
            if (Locked) return this;
            if (prepend) foreach (var i in m_Items) i.at += interval;
            if (prepend) m_LastInsert += interval;
            duration += Math.Max(0f, interval);
            return this;
        }
        internal Sequence InsertCallback(float at, TweenCallback call)
        {
            if (Locked || call == null) return this;
            m_Items.Add(new Item { at = at, call = call });
            duration = Math.Max(duration, at);
            return this;
        }

        internal override void Startup() { m_Items = m_Items.OrderBy(i => i.at).ToList(); }

        internal override void Apply(int loop, float loopTime, bool callbacks)
        {
            bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
            if (loop != m_Loop)
            {
                bool wasBack = loopType == LoopType.Yoyo && (m_Loop & 1) == 1;
                if (loop > m_Loop) Move(wasBack ? 0f : duration, callbacks);
                if (loop < m_Loop || (!back && !wasBack)) Rewind();
                m_Loop = loop;
            }
            Move(back ? duration - loopTime : loopTime, callbacks);
        }

        /// <summary>Back to the start without callbacks, children in reverse order, so a new loop plays them afresh.</summary>
        void Rewind()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                var t = m_Items[i].tween;
                if (t != null && t.startupDone) { t.Goto(0f, false); t.completedLoops = 0; }
            }
            m_At = -1f;
        }

        /// <summary>Moves the timeline to a time: children in the way are updated, callbacks passed over are fired.</summary>
        void Move(float to, bool callbacks)
        {
            float from = m_At;
            m_At = to;
            if (to >= from)
            {
                foreach (var i in m_Items.ToList())
                {
                    if (!active) return;
                    if (i.call != null) { if (callbacks && i.at > from && i.at <= to) Call(i.call); }
                    else if (i.tween.active && to >= i.at && from < i.End) i.tween.Goto(Math.Min(to - i.at, i.tween.Full), callbacks);
                }
            }
            else
            {
                for (int k = m_Items.Count - 1; k >= 0 && active; k--)
                {
                    var i = m_Items[k];
                    if (i.call != null) { if (callbacks && i.at <= from && i.at > to) Call(i.call); }
                    else if (i.tween.active && from > i.at && to < i.End) i.tween.Goto(Math.Max(0f, to - i.at), callbacks);
                }
            }
        }

        internal void KillChildren(bool callbacks)
        {
            foreach (var i in m_Items) if (i.tween != null) { i.tween.parent = null; i.tween.Kill(false, callbacks); }
        }
    }

    /// <summary>The hidden object whose Update advances every tween once a frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(); }
        void OnDestroy() { if (DOTween.s_Runner == this) DOTween.Clear(); }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        internal static DOTweenComponent s_Runner;

        internal static DOTweenComponent Runner
        {
            get
            {
                if (!s_Runner)
                {
                    var go = new GameObject("[DOTween]");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    s_Runner = go.AddComponent<DOTweenComponent>();
                }
                return s_Runner;
            }
        }

        internal static void Add(Tween t) { var r = Runner; s_Tweens.Add(t); }

        /// <summary>One frame: every playing tween made before this frame moves on by the frame's (scaled or unscaled) time.</summary>
        internal static void Step()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == Time.frameCount) continue;
                if (t.TargetGone) { t.Kill(false, false); continue; }
                t.Advance(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
        /// <summary>Forgets every tween without callbacks (the engine was reset and its objects are gone).</summary>
        internal static void Clear()
        {
            foreach (var t in s_Tweens.ToArray()) t.Kill(false, false);
            s_Tweens.Clear();
        }

        /// <summary>
        /// The arguments are ignored in this stub, unlike DOTween, which takes them as its default
        /// recycling, safe-mode and logging settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { var r = Runner; }

        public static Tweener To(Core.DOGetter<int> getter, Core.DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => (int)Math.Round(a + ((double)b - a) * t), (a, b) => a + b);
        }
        public static Tweener To(Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(null, () => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }

        public static DG.Tweening.Sequence Sequence() { return new DG.Tweening.Sequence(); }

        /// <summary>The playing tweens whose target or id is the given object.</summary>
        static List<Tween> With(object targetOrId)
        {
            return targetOrId == null ? new List<Tween>() : s_Tweens.Where(t => t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))).ToList();
        }
        /// <summary>Kills the tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            var list = With(target);
            foreach (var t in list) t.Kill(complete, true);
            return list.Count;
        }
        /// <summary>Sends the tweens whose target or id is the given object to their end; returns how many.</summary>
        public static int Complete(object targetOrId)
        {
            var list = With(targetOrId);
            foreach (var t in list) t.DoComplete();
            return list.Count;
        }
        public static int KillAll(bool complete = false)
        {
            var list = s_Tweens.Where(t => t.active).ToList();
            foreach (var t in list) t.Kill(complete, true);
            return list.Count;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after a delay; by default the delay runs in unscaled time, as DOTween's does.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence().AppendInterval(delay);
            s.onStepComplete = callback;
            s.ignoreTimeScale = ignoreTimeScale;
            return s;
        }
    }
}
