// Stand-in for the gree unity-webview plug-in's WebViewObject: no browser exists here, so pages are only logged.
using System;
using UnityEngine;

/// <summary>
/// The web view component of gree/unity-webview, in the shape this game's copy has
/// (Init takes <c>System.Action&lt;string&gt;</c> callbacks, SetMargins takes a Vector4 of left, top, right, bottom).
/// There is no web view: LoadURL logs the URL; no page ever loads, so the message and loaded callbacks are never raised.
/// The error callback, if one was given to Init, is told that no web view is available.
/// </summary>
public class WebViewObject : MonoBehaviour
{
    Action<string> m_OnError;

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
        m_OnError = err;
    }

    public void LoadURL(string url)
    {
        Debug.Log("WebViewObject.LoadURL (no web view in this build): " + url);
        if (m_OnError != null) m_OnError("no web view is available: " + url);
    }

    public void SetMargins(Vector4 margins)
    {
    }

    public void SetVisibility(bool v)
    {
    }
}
