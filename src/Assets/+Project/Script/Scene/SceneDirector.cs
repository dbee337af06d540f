/*
 * Runs scene changes. NextScene has UIManager cover the screen with a transition, and its callback
 * runs the optional cb before loading the scene. ReloadScene goes through the same path. Awake
 * creates UIManager once the base Awake accepts this instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン遷移
/// トランジションで画面を覆ってからシーンを読み込む（新しいシーンの準備ができたら SceneBase が覆いを外す）
/// </summary>
public class SceneDirector : StaticMonoBehaviour<SceneDirector>
{
	protected override bool Awake()
	{
		if (!base.Awake()) return false;
		UIManager.Create();
		return true;
	}

	public void NextScene(Scenes next, System.Action cb = null, UIManager.TransitionType transitionType = UIManager.TransitionType.Default)
	{
		UIManager.OnSceneChange(next, transitionType, () => {
			if (cb != null) cb();
			// The Scenes value is cast straight to a build index, so each enum value has to match
			// its scene's position in the build list.
			SceneManager.LoadScene((int)next);
		});
	}

	public void ReloadScene(Scenes scene, System.Action cb = null, UIManager.TransitionType transitionType = UIManager.TransitionType.Default)
	{
		NextScene(scene, cb, transitionType);
	}

	public void ShowFullScreenWebView(string url)
	{
		var webView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		webView.Init();
		webView.LoadURL(url);
		webView.SetMargins(Vector4.zero);
		webView.SetVisibility(true);
	}
}
