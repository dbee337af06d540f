/*
 * Shows an unread-news badge and opens either an event page in a webview popup or the info page
 * full screen, each with a URL built from the encrypted user id. Opening the info page clears the
 * local unread count and hides the badge.
 */
using UnityEngine;

public class PopupInfo : UIPopup {
	
	[SerializeField] private UnityEngine.UI.Text m_NewsCount;

	private void Start(){
		int count = StaticMonoBehaviour<UserDataManager>.instance.Proxy.NewsData.unread;
		m_NewsCount.text = count + "";
		// The badge's parent object is shown only when the unread count is nonzero.
		m_NewsCount.transform.parent.gameObject.SetActive( count == 0 ? false : true );
	}

	
	protected override void OnInitialized() {
		base.OnInitialized();
	}
	
	public void OnEvent() {
		string cryptedUserId = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
		var data = new System.Collections.Generic.Dictionary<string, object>();
		data["title"] = "お知らせ";		
		data["url"] = GlobalSettings.EventGateway(cryptedUserId);
		UIManager.ShowPopup( "PopupWebview", data );
	}
	
	public void OnInfo() {
		string cryptedUserId = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
		string url = GlobalSettings.InfoGateWay( cryptedUserId );
		SceneDirector.instance.ShowFullScreenWebView( url );

		// Only the locally cached count is reset here.
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.NewsData.unread = 0;
		m_NewsCount.text = 0 + "";
		m_NewsCount.transform.parent.gameObject.SetActive( false );
	}
}
