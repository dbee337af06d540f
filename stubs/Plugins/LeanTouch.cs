// Stand-in for the Lean Touch input library (namespace Lean.Touch): its static finger events, raised only when a caller (a test or the player) simulates a finger, as there is no touch screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>One finger (or simulated pointer).</summary>
    public class LeanFinger
    {
        internal int m_Index;
        internal float m_DownTime;
        internal Vector2 m_StartScreenPosition;
        public Vector2 ScreenPosition;
    }

    /// <summary>
    /// The Lean Touch manager. Its events are static, as in the library. Nothing here reads a touch screen:
    /// the events fire only from <see cref="SimulateFingerDown"/>, <see cref="SimulateFingerSet"/> and <see cref="SimulateFingerUp"/>.
    /// A finger lifted within TapThreshold seconds of going down, after a move of at least SwipeThreshold pixels, is a swipe.
    /// </summary>
    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerSwipe;

        const float TapThreshold = 0.2f;
        const float SwipeThreshold = 50.0f;

        /// <summary>Fingers touching the screen now.</summary>
        static readonly List<LeanFinger> s_Fingers = new List<LeanFinger>();

        static LeanFinger Find(int index) { return s_Fingers.Find(f => f.m_Index == index); }

        /// <summary>Puts finger <paramref name="index"/> down at a screen position; raises OnFingerDown then OnFingerSet.</summary>
        public static LeanFinger SimulateFingerDown(int index, Vector2 screenPosition)
        {
            var finger = Find(index);
            if (finger != null) SimulateFingerUp(index, finger.ScreenPosition);
            finger = new LeanFinger { m_Index = index, m_DownTime = Time.unscaledTime, m_StartScreenPosition = screenPosition, ScreenPosition = screenPosition };
            s_Fingers.Add(finger);
            OnFingerDown?.Invoke(finger);
            OnFingerSet?.Invoke(finger);
            return finger;
        }

        /// <summary>Moves (or holds) a finger that is down; raises OnFingerSet. Returns null if that finger is not down.</summary>
        public static LeanFinger SimulateFingerSet(int index, Vector2 screenPosition)
        {
            var finger = Find(index);
            if (finger == null) return null;
            finger.ScreenPosition = screenPosition;
            OnFingerSet?.Invoke(finger);
            return finger;
        }

        /// <summary>Lifts a finger at a screen position; raises OnFingerSwipe when it was one, then OnFingerUp. Returns null if that finger is not down.</summary>
        public static LeanFinger SimulateFingerUp(int index, Vector2 screenPosition)
        {
            var finger = Find(index);
            if (finger == null) return null;
            finger.ScreenPosition = screenPosition;
            s_Fingers.Remove(finger);
            if (Time.unscaledTime - finger.m_DownTime <= TapThreshold && (screenPosition - finger.m_StartScreenPosition).magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(finger);
            OnFingerUp?.Invoke(finger);
            return finger;
        }
    }
}
