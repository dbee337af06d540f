/*
 * Yes stores confirm as false and hides. No clears the stored callback, hides, and passes that
 * callback on to a newly shown PopupContinue.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupConfirmNoContinue : UIPopup {

	public void OnYes()
	{
		m_Data["confirm"] = false;
		Hide();
	}
	
	public void OnNo()
	{
		// 再びPopupContinueを開く.
		System.Action<object> _CallBackOnDone = m_CallBackOnDone;
		m_CallBackOnDone = null;

		Hide();
		
        UIManager.ShowPopup( "PopupContinue",new Dictionary<string, object>(),_CallBackOnDone);
	}
}
