// Stand-in for the gree unity-webview plug-in's WebViewObject: no browser exists here, so pages are only logged and remembered.
using System;
using UnityEngine;

/// <summary>
/// The web view component of gree/unity-webview, in the shape this game's copy has
/// (Init takes <c>System.Action&lt;string&gt;</c> callbacks, SetMargins takes a Vector4 of left, top, right, bottom).
/// There is no web view: LoadURL logs the URL and keeps it in <see cref="Url"/>; no page ever loads, so the
/// message and loaded callbacks are never raised. The error callback, if one was given to Init, is told that no web view is available.
/// </summary>
public class WebViewObject : MonoBehaviour
{
    Action<string> m_OnMessage, m_OnError, m_OnLoaded;

    /// <summary>The last URL given to LoadURL (null before any).</summary>
    public string Url { get; private set; }
    /// <summary>The margins last set: x left, y top, z right, w bottom, in screen pixels.</summary>
    public Vector4 Margins { get; private set; }
    /// <summary>What SetVisibility last asked for.</summary>
    public bool Visibility { get; private set; }
    /// <summary>True once Init has been called.</summary>
    public bool IsInitialized { get; private set; }

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
        m_OnMessage = cb;
        m_OnError = err;
        m_OnLoaded = ld;
        IsInitialized = true;
    }

    public void LoadURL(string url)
    {
        Url = url;
        Debug.Log("WebViewObject.LoadURL (no web view in this build): " + url);
        if (m_OnError != null) m_OnError("no web view is available: " + url);
    }

    public void SetMargins(Vector4 margins)
    {
        Margins = margins;
    }

    public void SetVisibility(bool v)
    {
        Visibility = v;
    }
}
