// Stand-in for the Lean Touch input library (namespace Lean.Touch): its static finger events, raised only when a caller (a test or the player) simulates a finger, as there is no touch screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>One finger (or simulated pointer), with the state Lean Touch keeps for it.</summary>
    public class LeanFinger
    {
        public int Index;
        /// <summary>Seconds since the finger went down (unscaled time).</summary>
        public float Age;
        /// <summary>Is the finger touching the screen now, and was it at the previous step?</summary>
        public bool Set, LastSet;
        /// <summary>True on the step the finger was lifted as a tap; TapCount counts taps in quick succession.</summary>
        public bool Tap;
        public int TapCount;
        /// <summary>True on the step the finger was lifted as a swipe.</summary>
        public bool Swipe;
        public Vector2 StartScreenPosition, LastScreenPosition, ScreenPosition;
        public bool StartedOverGui;

        internal float m_DownTime, m_UpTime;

        public bool Down { get { return Set && !LastSet; } }
        public bool Up { get { return !Set && LastSet; } }
        public Vector2 ScreenDelta { get { return ScreenPosition - LastScreenPosition; } }
        public Vector2 SwipeScreenDelta { get { return ScreenPosition - StartScreenPosition; } }
    }

    /// <summary>
    /// The Lean Touch manager. Its events are static, as in the library. Nothing here reads a touch screen:
    /// the events fire only from <see cref="SimulateFingerDown"/>, <see cref="SimulateFingerSet"/> and <see cref="SimulateFingerUp"/>.
    /// Tap and swipe are decided on lift as Lean Touch does: within TapThreshold seconds of going down, a move shorter
    /// than SwipeThreshold (scaled to ReferenceDpi) is a tap, a longer one a swipe.
    /// </summary>
    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerTap;
        public static event Action<LeanFinger> OnFingerSwipe;

        /// <summary>Fingers touching the screen now.</summary>
        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        /// <summary>Lifted fingers kept a while so that quick taps count up.</summary>
        public static List<LeanFinger> InactiveFingers = new List<LeanFinger>();

        public static float TapThreshold = 0.2f;
        public static float SwipeThreshold = 50.0f;
        public static int ReferenceDpi = 200;

        /// <summary>Multiplies pixel distances so that thresholds mean the same on any screen density.</summary>
        public static float ScalingFactor
        {
            get { var dpi = Screen.dpi; return dpi <= 0 ? 1.0f : ReferenceDpi / dpi; }
        }

        static LeanFinger Find(List<LeanFinger> list, int index)
        {
            for (int i = 0; i < list.Count; i++) if (list[i].Index == index) return list[i];
            return null;
        }

        /// <summary>Puts finger <paramref name="index"/> down at a screen position; raises OnFingerDown then OnFingerSet.</summary>
        public static LeanFinger SimulateFingerDown(int index, Vector2 screenPosition)
        {
            var now = Time.unscaledTime;
            var finger = Find(Fingers, index);
            if (finger != null) SimulateFingerUp(index, finger.ScreenPosition);
            finger = Find(InactiveFingers, index);
            if (finger != null) InactiveFingers.Remove(finger);
            if (finger == null || now - finger.m_UpTime > TapThreshold) finger = new LeanFinger { Index = index };
            finger.Set = true;
            finger.LastSet = false;
            finger.Tap = false;
            finger.Swipe = false;
            finger.Age = 0f;
            finger.m_DownTime = now;
            finger.StartScreenPosition = finger.LastScreenPosition = finger.ScreenPosition = screenPosition;
            Fingers.Add(finger);
            OnFingerDown?.Invoke(finger);
            OnFingerSet?.Invoke(finger);
            return finger;
        }

        /// <summary>Moves (or holds) a finger that is down; raises OnFingerSet. Returns null if that finger is not down.</summary>
        public static LeanFinger SimulateFingerSet(int index, Vector2 screenPosition)
        {
            var finger = Find(Fingers, index);
            if (finger == null) return null;
            finger.LastSet = true;
            finger.LastScreenPosition = finger.ScreenPosition;
            finger.ScreenPosition = screenPosition;
            finger.Age = Time.unscaledTime - finger.m_DownTime;
            OnFingerSet?.Invoke(finger);
            return finger;
        }

        /// <summary>Lifts a finger at a screen position; raises OnFingerTap or OnFingerSwipe when it was one, then OnFingerUp. Returns null if that finger is not down.</summary>
        public static LeanFinger SimulateFingerUp(int index, Vector2 screenPosition)
        {
            var finger = Find(Fingers, index);
            if (finger == null) return null;
            var now = Time.unscaledTime;
            finger.LastSet = true;
            finger.Set = false;
            finger.LastScreenPosition = finger.ScreenPosition;
            finger.ScreenPosition = screenPosition;
            finger.Age = now - finger.m_DownTime;
            finger.m_UpTime = now;
            if (finger.Age <= TapThreshold)
            {
                if (finger.SwipeScreenDelta.magnitude * ScalingFactor < SwipeThreshold) { finger.Tap = true; finger.TapCount += 1; }
                else { finger.TapCount = 0; finger.Swipe = true; }
            }
            else finger.TapCount = 0;
            Fingers.Remove(finger);
            InactiveFingers.Add(finger);
            if (finger.Tap) OnFingerTap?.Invoke(finger);
            if (finger.Swipe) OnFingerSwipe?.Invoke(finger);
            OnFingerUp?.Invoke(finger);
            return finger;
        }
    }
}
