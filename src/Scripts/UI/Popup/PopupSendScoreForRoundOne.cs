/*
 * Shows a message and, on Yes, submits the passed score to a remote ranking service, then reuses
 * the same popup to show the result. m_Step decides what Yes does. In the confirm or retry step it
 * sends the score and picks the next step from the result code. In either finished step it opens
 * an external app URL instead. Init must run before any button is used, since it reads "message"
 * and "score" and resets the step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PopupSendScoreForRoundOne : UIPopup
{
	[SerializeField]
	private Text m_TextArea;
	[SerializeField]
	private Text m_TxtBtnYes;
	[SerializeField]
	private Text m_TxtBtnNo;

	/// <summary>
	/// Holds a STEP_SEND_SCORE value as an int; Init resets it to CONFIRM.
	/// </summary>
	private int m_Step;
	private enum STEP_SEND_SCORE
	{
        CONFIRM = 0
        , FINISH_SEND
        , FINISH_FAILED
        , RETRY
	}

	private int m_Score;

	override public void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		m_Step = 0;

		m_TextArea.text = (string)_Data["message"];
		// Convert.ToInt32 accepts any convertible boxed value, e.g. a long 1200 or the string
		// "1200" both give 1200.
		m_Score = System.Convert.ToInt32(_Data["score"]);

		m_TxtBtnYes.text = "はい";
		m_TxtBtnNo.text  = "いいえ";
	}

    protected override void OnInitialized()
	{ 
		// When the popup holds no data after initialisation, it closes itself at once.
		if(m_Data == null){
			Hide();
		}
		return;
	}

    /// <summary>
	/// NOボタンクリック
	/// 何もせず、閉じる
	/// </summary>
	public void OnNO(){
		m_Data["confirm"] = true;
		Hide ();
	}

	/// <summary>
	/// YESボタンクリック
	/// </summary>
	public void OnYES(){
		m_Data["confirm"] = false;

		switch ((STEP_SEND_SCORE)m_Step) {
            case STEP_SEND_SCORE.CONFIRM:
            case STEP_SEND_SCORE.RETRY:
                // Shows the connection-wait indicator around the blocking send; every result
                // branch falls through to the call that clears it.
                UIManager.ConnectionWait(true);
                int _result = RMCManager.getInstance ().rmc_app_score ("https://rmc.round1.jp/proto", "YOUR_RMC_GAME_ID", m_Score.ToString());
				Debug.Log("***** MCManager.rmc_app_score() --- ret : " + _result);

				//  レスポンスメッセージ変数値確認用
				Debug.Log("***** MCManager.rmc_get_message() : " + RMCManager.getInstance().rmc_get_message());

				// Failed keeps the button labels and moves to RETRY, so the next Yes sends again;
				// any code other than Failed or Success ends in FINISH_FAILED.
				if (_result == (int)RMCManager.Result.Failed) {		//  送信失敗
					m_TextArea.text = "送信に失敗しました\nリトライしますか？";
					m_Step = (int)STEP_SEND_SCORE.RETRY;
				}
				else if (_result == (int)RMCManager.Result.Success){	//  送信成功
					m_TextArea.text = "アプリゲーム大会に\nスコアを送信しました！\nラウンドワンアプリで\nランキングをチェック！";
					m_TxtBtnYes.text	= "ランキングチェック";
					m_TxtBtnNo.text		= "OK";

					m_Step = (int)STEP_SEND_SCORE.FINISH_SEND;
				}
				else{
					m_TextArea.text = "アプリゲーム大会に\nスコアを送信できませんでした\n大会ルールはラウンドワンアプリで\nご確認ください";
					m_TxtBtnYes.text	= "ラウンドワンアプリへ";
					m_TxtBtnNo.text		= "OK";

					m_Step = (int)STEP_SEND_SCORE.FINISH_FAILED;
				}
                UIManager.ConnectionWait(false);
				break;
			// Both finished steps open the same URL, so after a result Yes never sends again.
			case STEP_SEND_SCORE.FINISH_SEND:
                Application.OpenURL("raupokebrowser://round1_rmc");
				break;
            case STEP_SEND_SCORE.FINISH_FAILED:
                Application.OpenURL("raupokebrowser://round1_rmc");
				break;
		}
	}
}
