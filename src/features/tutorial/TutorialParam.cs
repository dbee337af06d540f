/*
 * Holds one tutorial balloon's side and message and shows it through a PopupTutorial. Open
 * activates this object and picks the pt1 child for Down or pt2 for Up. It writes the message into
 * that child's textBalloon/Text and initialises the popup. When the popup reports completion, the
 * object hides itself and calls onComplete.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class TutorialParam : MonoBehaviour {
	[Serializable]
	public enum WindowType {
		Down,			// 下側
		Up,				// 上側
	}

	//表示のタイプ
	[SerializeField]
	private WindowType	_windowType;

	//表示のメッセージ
	[SerializeField]
	private string		_message;

	//ポップアップ
	[SerializeField]
	private PopupTutorial _popup;
	private Transform _transPopup;

	void Start() {
	}

	void Setup() {
		var transPt1 = _popup.transform.Find("pt1");
		var transPt2 = _popup.transform.Find("pt2");

		// Both variants are hidden first, so only the one chosen here becomes visible in Open.
		transPt1.gameObject.SetActive(false);
		transPt2.gameObject.SetActive(false);

		if (_windowType == WindowType.Down) {
			_transPopup = transPt1;
		} else {
			_transPopup = transPt2;
		}
		
		Text textMessage = _transPopup.Find("textBalloon/Text").GetComponent<Text> ();
		textMessage.text = _message;
	}

	public void Open(UnityAction onComplete)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		gameObject.SetActive (true);

		//各種更新
		Setup();

		_transPopup.gameObject.SetActive(true);
		_popup.Init (dict, delegate (object data) {
			gameObject.SetActive(false);
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	public void Close()
	{
		_popup.Hide ();
	}
}
