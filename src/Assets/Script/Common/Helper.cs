/*
 * Static helpers for Unity scenes and UI. They search a transform hierarchy by name, read typed
 * values from loosely typed dictionaries, open popups through UIManager, convert positions between
 * world and canvas space, clone a template object beside itself, and delete a file in persistent
 * storage. Every FindChild overload ends up in the Transform version. That version walks the
 * hierarchy depth-first through FindChildRecursive and falls back to Transform.Find when the walk
 * finds nothing. The generic FindChild<T> overloads run the same search and then call GetComponent
 * on the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 汎用の便利関数
/// </summary>
public static class Helper
{
	/// <summary>子孫から名前で探す（includeInactive が false なら非アクティブは飛ばす）</summary>
	public static GameObject FindChild(Transform parent, string name, bool includeInactive = true)
	{
		// The search is depth-first and pre-order, so a child's whole subtree is searched before
		// its next sibling. The first match in that order wins, which may not be the shallowest
		// one.
		foreach (Transform child in parent)
		{
			// activeSelf is the object's own flag. Skipping an inactive child also skips its
			// entire subtree, because the recursion never enters it.
			if (!includeInactive && !child.gameObject.activeSelf) continue;
			if (child.name == name) return child.gameObject;
			GameObject found = FindChildRecursive(child, name, includeInactive);
			if (found != null) return found;
		}
		// Transform.Find also accepts a path such as "Panel/Button", so a slash-separated name can
		// still match here after the plain-name walk has failed.
		Transform direct = parent.Find(name);
		return direct != null ? direct.gameObject : null;
	}

	private static GameObject FindChildRecursive(Transform parent, string name, bool includeInactive)
	{
		foreach (Transform child in parent)
		{
			if (!includeInactive && !child.gameObject.activeSelf) continue;
			if (child.name == name) return child.gameObject;
			GameObject found = FindChildRecursive(child, name, includeInactive);
			if (found != null) return found;
		}
		return null;
	}

	public static GameObject FindChild(GameObject parent, string name, bool includeInactive = true)
	{
		return FindChild(parent.transform, name, includeInactive);
	}

	public static GameObject FindChild(Component parent, string name, bool includeInactive = true)
	{
		return FindChild(parent.transform, name, includeInactive);
	}

	public static T FindChild<T>(Transform parent, string name) where T : Component
	{
		// The object must exist. When FindChild returns null, GetComponent is called on null and
		// throws.
		return FindChild(parent, name).GetComponent<T>();
	}

	public static T FindChild<T>(GameObject parent, string name) where T : Component
	{
		return FindChild<T>(parent.transform, name);
	}

	public static T FindChild<T>(Component parent, string name) where T : Component
	{
		return FindChild<T>(parent.transform, name);
	}

	/// <summary>辞書から値を取り出す（無ければ def）</summary>
	public static T GetFromDic<T>(Dictionary<string, object> dic, string key, T def = default(T))
	{
		object value;
		// def is returned when the dictionary is null, the key is missing, or the stored value is
		// null. A value of another type throws on the cast below, for example a boxed long read as
		// int.
		if (dic == null || !dic.TryGetValue(key, out value) || value == null) return def;
		return (T)value;
	}

	/// <summary>タイトルとメッセージだけの共通ポップアップ（閉じたら onClose）</summary>
	public static void ShowPopupCommon(string title, string message, System.Action onClose)
	{
		var param = new Dictionary<string, object>();
		param["title"] = title;
		param["message"] = message;
		// The popup's result data is discarded, and onClose may be null.
		UIManager.ShowPopup("PopupCommon", param, (data) => { if (onClose != null) onClose(); });
	}

	/// <summary>クラス名と同じ名前のポップアップを開く</summary>
	public static UIBase ShowPopup<T>(Dictionary<string, object> param, System.Action<object> callback = null) where T : UIPopup
	{
		// The popup is looked up by T's class name, so ShowPopup<PopupSound> opens "PopupSound".
		return UIManager.ShowPopup(typeof(T).Name, param, callback);
	}

	/// <summary>ワールド座標を UI（キャンバス）上の位置に変換する</summary>
	public static Vector3 WorldPositionToUGUIPosition(Camera worldCamera, Canvas canvas, Vector3 worldPosition)
	{
		Vector3 screen = worldCamera.WorldToScreenPoint(worldPosition);
		// A canvas with no worldCamera falls back to the world camera for the screen-to-canvas
		// step.
		Camera uiCamera = canvas.worldCamera != null ? canvas.worldCamera : worldCamera;
		Vector3 position = uiCamera.ScreenToWorldPoint(screen);
		// z is forced to the canvas plane so the point sits on the canvas.
		position.z = canvas.transform.position.z;
		return position;
	}

	/// <summary>UI（キャンバス）上の位置をワールド座標に変換する</summary>
	public static Vector3 UGUIPositionToWorldPosition(Camera uiCamera, Vector3 uiPosition)
	{
		Vector3 screen = uiCamera.WorldToScreenPoint(uiPosition);
		// The world side always uses Camera.main, and z is then flattened to 0.
		Vector3 position = Camera.main.ScreenToWorldPoint(screen);
		position.z = 0f;
		return position;
	}

	public static GameObject GetCopy(GameObject prefab)
	{
		GameObject copy = Object.Instantiate(prefab);
		// Passing false keeps the copy's local position, rotation and scale the same as the
		// template's, so it sits beside the template under the same parent.
		copy.transform.SetParent(prefab.transform.parent, false);
		// The copy is activated even when the template itself is inactive.
		copy.SetActive(true);
		return copy;
	}

	public static void DeleteDataFile(string fileName)
	{
		// The name is relative to Application.persistentDataPath. Nothing happens when the file is
		// absent.
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (File.Exists(path)) File.Delete(path);
	}
}
