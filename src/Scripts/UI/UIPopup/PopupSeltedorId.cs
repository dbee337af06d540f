/*
 * Shows an identifier label and copies the stored identifier string to the clipboard when OnCopy
 * is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupSeltedorId : UIPopup
{   
	[SerializeField]
	private Text m_SollezoIDLabel;
	private string m_SeltedorID;

	public override void Init( Dictionary<string, object> _Data, Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
	}

	public void OnCopy()
	{
		Clipboard.Copy( m_SeltedorID );
	}
}
