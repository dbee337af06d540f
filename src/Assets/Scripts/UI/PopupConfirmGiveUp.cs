/*
 * Yes/no popup that stores the answer as a confirm flag in its data and hides, so the callback
 * given to Init can read the choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupConfirmGiveUp : UIPopup {

    public override void Init( Dictionary<string,object> _Data, System.Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
    }

	public void OnClick_Yes()
	{
		m_Data["confirm"] = true;
		Hide();
	}

	public void OnClick_No()
	{
		m_Data["confirm"] = false;
		Hide();
	}
}
