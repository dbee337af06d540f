// Part of the stand-in for DOTween (DG.Tweening), written for this project: settings, control and shortcut extensions.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Chained settings; like DOTween's, they return the tween they were called on.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This stub has only the Ease form of SetEase. DOTween also has overloads that take an
        /// overshoot, or an amplitude and a period, for the Back and Elastic curves.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.startupDone && t.parent == null) t.delay = Math.Max(0f, delay); return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.startupDone || t.parent != null) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; t.loopType = loopType;
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.startupDone) t.isRelative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        /// <summary>True: the tween runs on unscaled time (Time.timeScale does not touch it).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.ignoreTimeScale = isIndependentUpdate; return t; }
        /// <summary>Plays from the given value to the current one; the target jumps to the given value at once.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener { if (t != null && t.active) t.SetFrom(isRelative); return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { return s.Insert(s.duration, t); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Join(t); }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Insert(atPosition, t); }
        public static Sequence AppendInterval(this Sequence s, float interval) { return s.AddInterval(interval, false); }
        public static Sequence PrependInterval(this Sequence s, float interval) { return s.AddInterval(interval, true); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.InsertCallback(s.duration, callback); }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { return s.InsertCallback(atPosition, callback); }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween (OnKill is called); with complete, it first jumps to its end (OnComplete is called).
        /// A tween inside a sequence cannot be killed on its own.</summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null && t.parent == null) t.Kill(complete, true); }
        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }
        /// <summary>Something a coroutine can yield to wait until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) { return t == null ? null : t.AddWaiter(); }
    }

    /// <summary>Shortcuts on engine components.</summary>
    public static class ShortcutExtensions
    {
        static Vector3 Round(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }
        internal static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b) { snap = snapping ? Round : (Func<Vector3, Vector3>)null };
        }
        internal static Tweener Make(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return new TweenerCore<float>(target, get, set, end, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);
        }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
        }
        /// <summary>Rotates to local Euler angles; Fast takes the shortest way (each axis turns at most 180 degrees),
        /// FastBeyond360 turns by the full difference.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = new TweenerCore<Vector3>(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
            if (mode == RotateMode.Fast) t.routeEnd = (s, e) => s + new Vector3(Shortest(e.x - s.x), Shortest(e.y - s.y), Shortest(e.z - s.z));
            return t;
        }
        static float Shortest(float d) { d %= 360f; if (d > 180f) d -= 360f; else if (d < -180f) d += 360f; return d; }

        /// <summary>Punches the local position toward punch and back, oscillating vibrato times; ends where it started.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            float waves = Math.Max(1, vibrato);
            elasticity = Mathf.Clamp01(elasticity);
            return new OffsetTweener(target, duration, e =>
            {
                float s = Mathf.Sin(e * Mathf.PI * waves);
                if (s < 0f) s *= elasticity;
                return punch * (s * (1f - e));
            }, snapping);
        }
        /// <summary>Shakes the local position by up to strength on each axis, fading out; ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // Here each step's offset alternates sign and is mixed, per axis, with uniform noise
            // weighted by randomness/180. DOTween's shake instead turns each step's direction by a
            // random angle of up to randomness degrees, so the paths differ, though both fade back
            // toward the start.
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            float spread = Mathf.Clamp(randomness, 0f, 180f) / 180f;
            for (int i = 1; i < n; i++)
            {
                float sign = (i & 1) == 1 ? 1f : -1f, decay = fadeOut ? 1f - (float)i / n : 1f;
                Func<float> r = () => sign * (1f - spread) + spread * UnityEngine.Random.Range(-1f, 1f);
                points[i] = new Vector3(strength.x * r(), strength.y * r(), strength.z * r()) * decay;
            }
            return new OffsetTweener(target, duration, e =>
            {
                float f = e * n; int i = Mathf.Clamp((int)f, 0, n - 1);
                return Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
            }, snapping);
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }

    /// <summary>Shortcuts on UI components.</summary>
    public static class DOTweenModuleUI
    {
        static Vector2 Round(Vector2 v) { return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)); }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b)
            { snap = snapping ? Round : (Func<Vector2, Vector2>)null };
        }
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b)
            { snap = snapping ? Mathf.Round : (Func<float, float>)null };
        }
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration);
        }
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped, (a, b) => a + b);
        }
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }
}
