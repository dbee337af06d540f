// Stand-in for the Java class com.unity3d.player.UnityPlayer as the billing plug-in uses it: the current activity
// (the plug-in's activity, BillingActivity) and UnitySendMessage, which hands a string to a method of a named
// GameObject on a later frame, as the player does for messages from Java.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>The running activity: the billing plug-in's methods are called on it.</summary>
        public static readonly Billing.BillingActivity currentActivity = new Billing.BillingActivity();

        /// <summary>Calls methodName(message) on the GameObject named gameObjectName on the next frame.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Billing.MessageQueue.Post(() =>
            {
                GameObject target = GameObject.Find(gameObjectName);
                if (target != null) target.SendMessage(methodName, message);
            });
        }
    }
}

namespace Billing
{
    /// <summary>Delivers queued UnitySendMessage calls at the next frame's Update.</summary>
    public sealed class MessageQueue : MonoBehaviour
    {
        static MessageQueue s_Instance;
        readonly List<Action> m_Pending = new List<Action>();

        internal static void Post(Action message)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("UnitySendMessage");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<MessageQueue>();
            }
            s_Instance.m_Pending.Add(message);
        }

        void Update()
        {
            var due = new List<Action>(m_Pending);
            m_Pending.Clear();
            foreach (var message in due) message();
        }
    }
}
