/*
 * Shows a skill's name, detail, requirement and result, taken from four string entries in the
 * popup data, and closes on OK.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupInfoSkill : UIPopup
{
	[SerializeField] private Text m_lblTitle;
	[SerializeField] private Text m_DetailSkill;
	[SerializeField] private Text m_NameSkill;
	[SerializeField] private Text m_Need;
	[SerializeField] private Text m_Result;
	
	public override void Init( System.Collections.Generic.Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
		m_lblTitle.text			= "スキル詳細";
		// Each cast expects a string under that key. A missing key throws before the popup is
		// filled.
		m_NameSkill.text		= (string)_Data[ "nameSkill" ];
		m_DetailSkill.text		= (string)_Data[ "detailSkill" ];
		m_Need.text				= (string)_Data[ "need" ];
		m_Result.text			= (string)_Data[ "result" ];		
	}
	
	protected override void OnInitialized()
	{
		if( m_Data == null ){
			Hide();
			return;
		}
	}

	public	void OnOK()
	{
		Hide();
	}
}
