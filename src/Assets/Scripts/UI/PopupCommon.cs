/*
 * Generic message popup. Init fills the title and message, picks which button group to show from
 * an optional type, and can relabel the two choice buttons. The button handlers write a confirm
 * flag into the popup's data before hiding, where the caller's callback can read it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupCommon : UIPopup {

	public enum Type
	{
		ALERT,
		CONFIRM,
		CRITICAL,	// 閉じる処理を無効化: 重大なエラー等で使用.
		CONFIRM_NOCLOSE,
	}
	
	private Type					m_Type;

	[SerializeField]
	private Text					m_TitleLable;
	
	[SerializeField]
	private Text					m_MessageLabel;
	
	[SerializeField]
	private GameObject				m_Alert;

	[SerializeField]
	private GameObject				m_Confirm;

	[SerializeField]
	private GameObject				m_Critical;

	[SerializeField]
	private GameObject				m_CloseBtn;

	[SerializeField]
	private Text				m_TextYes;

	[SerializeField]
	private Text				m_TextNo;

    public override void Init( Dictionary<string,object> _Data, System.Action<object> _CallBackOnDone )
	{
		// With null data the popup keeps its prefab layout, and base.Init is never called.
		if( _Data == null ) {
			return;
		}

		// タイトルの初期化.
		string title				= (string)_Data[ "title" ];
		m_TitleLable.text			= title;

		// メッセージの初期化.
		string message				= (string)_Data[ "message" ];
		m_MessageLabel.text			= message;

		// Without a type key, m_Type stays at its default, ALERT.
		if(_Data.ContainsKey( "type" ) ) {
			m_Type					= (Type)_Data[ "type" ];
		}

		SetupPopupType();

		if(_Data.ContainsKey( "txtYes" ) ) {
			var txt					= (string)_Data[ "txtYes" ];
			m_TextNo.text			= txt;
		}

		if(_Data.ContainsKey( "txtNo" ) ) {
			var txt					= (string)_Data[ "txtNo" ];
			m_TextYes.text			= txt;
		}

		base.Init( _Data, _CallBackOnDone );
    }

	/**
	 * ポップアップのタイプ
	 */
	private void SetupPopupType()
	{
		// CRITICAL and CONFIRM_NOCLOSE also hide the close button; ALERT and CONFIRM leave it as
		// it is.
		switch(m_Type)
		{
			case Type.ALERT:
				m_Alert.SetActive( true );
				m_Confirm.SetActive( false );
				m_Critical.SetActive( false );
				break;
				
			case Type.CONFIRM:
				m_Alert.SetActive( false );
				m_Confirm.SetActive( true );
				m_Critical.SetActive( false );
				break;
				
			case Type.CRITICAL:
				m_Alert.SetActive( false );
				m_Confirm.SetActive( false );
				m_CloseBtn.SetActive( false );
				m_Critical.SetActive( true );
				break;

			case Type.CONFIRM_NOCLOSE:
				m_Alert.SetActive( false );
				m_Confirm.SetActive( true );
				m_Critical.SetActive( false );
				m_CloseBtn.SetActive( false );
				break;
				
		}
	}

	public void OnOK()
	{
		// OK and YES both store true; only OnNO stores false.
		m_Data["confirm"] = true;
		Hide();
	}

	public void OnYES()
	{
		m_Data["confirm"] = true;
		Hide();
	}

	public void OnNO()
	{
		m_Data["confirm"] = false;
		Hide();
	}
}
