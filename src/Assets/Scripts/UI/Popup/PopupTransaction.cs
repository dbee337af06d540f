/*
 * Shows the player's free and paid diamond counts, and opens the contact page built from the
 * current CybId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PopupTransaction : UIPopup 
{
	[SerializeField]
	UnityEngine.UI.Text m_FreeDia;
	[SerializeField]
	UnityEngine.UI.Text m_Dia;

	public override void Init (Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init (_Data, _CallBackOnDone);

        ApiData.UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;

		// The n0 format adds group separators for the current culture; for example, 12345 becomes
		// 12,345 followed by 個.
		m_FreeDia.text = string.Format("{0:n0}個", userInfo.free_diamond);
		m_Dia.text = string.Format("{0:n0}個", userInfo.diamond);
	}

	public void OnContact()
	{
		string cybid = CryptographicProtection.GetCybId ();

		string url = GlobalSettings.ContactPage (cybid);

		Application.OpenURL (url);
	}
}
