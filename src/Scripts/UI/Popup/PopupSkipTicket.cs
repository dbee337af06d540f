/*
 * Shows how many skip tickets remain today and, chosen by "type", either a Yes/No confirmation or
 * a single OK button. Yes and No write the choice into m_Data["confirm"] and close the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupSkipTicket : UIPopup
{
	/// <summary>
	/// 当日スキップ残りチケット数
	/// </summary>
	[SerializeField]
	private Text _textCount;

	/// <summary>
	/// メッセージ
	/// </summary>
	[SerializeField]
	private Text _textMessage;

	/// <summary>
	/// YESボタン
	/// </summary>
	[SerializeField]
	private EffectButton _buttonYes;

	/// <summary>
	/// NOボタン
	/// </summary>
	[SerializeField]
	private EffectButton _buttonNo;

	/// <summary>
	/// OKボタン
	/// </summary>
	[SerializeField]
	private EffectButton _buttonOk;

	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		// タイプ
		int type = Helper.GetFromDic<int>(_Data, "type");

		// メッセージ
		_textMessage.text = Helper.GetFromDic<string>(_Data, "message");

		// スキップカウント
        int skipCount = Helper.GetFromDic<int>(_Data, "skip_count");
		int maxSkipCount = Helper.GetFromDic<int>(_Data, "max_skip_count");

		// Remaining count is max minus used: max_skip_count 5 and skip_count 2 show 3; it goes
		// negative if more were used than the max.
		int cnt = maxSkipCount - skipCount;
		_textCount.text = cnt.ToString();
		// 確認
		if(type == 0) {
			// Type 0 is the confirmation layout with Yes and No; any other value shows only OK.
			_buttonYes.SetActive(true);
			_buttonNo.SetActive(true);
			_buttonOk.SetActive(false);
		}
		// 消費
		else {
			_buttonOk.SetActive(true);
			_buttonYes.SetActive(false);
			_buttonNo.SetActive(false);
		}
	}
	/// <summary>
	/// YESボタン
	/// </summary>
	public void OnButtonClickYes()
	{
		m_Data["confirm"]	= true;
		Hide();
	}
	/// <summary>
	/// NOボタン
	/// </summary>
	public void OnButtonClickNo()
	{
		m_Data["confirm"]	= false;
		Hide();
	}
}
