/*
 * Settings menu: each button opens another popup, a help web page, or goes back to the start
 * scene. Init fills the version label by using its serialized text as a format template, so
 * placeholders {0} and {1} receive the app version and the server version.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupSetting : UIPopup
{
    /// <summary>
    /// バージョン表示用のテキスト
    /// </summary>
    [SerializeField]
    private Text m_Version = null;

	override public void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);
		// The template is overwritten by the formatted result, so a second Init would find no
		// placeholders left.
		m_Version.text = string.Format(m_Version.text, VersionFetch.ApplicationVersion, StaticMonoBehaviour<ResourceManager>.instance.SERVER_VERSION);
	}

	//  プロフィールへ
	public void OnProfile()
	{
		UIManager.ShowPopup("PopupProfile");
	}

	//  サウンド設定へ
	public void OnSound()
	{
		UIManager.ShowPopup("PopupSound");
	}

	//  ヘルプ
	public void OnHelp()
	{
        // The help URL is built from this ID and handed to PopupWebview through the "title" and
        // "url" keys, the same shape the other web pages use.
        string zentalixCode = CryptographicProtection.GetZentalixId();
        string urlStr = GlobalSettings.ConstPageNew("help", zentalixCode);
        var popupWebviewParam = new Dictionary<string, object>();
        popupWebviewParam["title"] = "ヘルプ";
        popupWebviewParam["url"]   = urlStr;
        UIManager.ShowPopup("PopupWebview", popupWebviewParam);
	}
    /// <summary>
    /// お取引サービス説明ページを開く
    /// </summary>
    public void OnTransaction(){
        UIManager.ShowPopup("PopupTransaction");
    }


    /// <summary>
    /// タイトル画面へ
    /// </summary>
    public void OnTitle() {
		// Leaves the popup flow by switching to the START scene with no scene data.
		SceneDirector.instance.NextScene(Scenes.START, null, UIManager.TransitionType.Default);
	}

	//  マンガワンIDとパスワード発行・表示
	public void OnSeltedor()
	{
		UIManager.ShowPopup("PopupSelteDorId");
	}

    public void OnInfo()
    {
        // The info button is delegated to UIManager with a null argument.
        UIManager.OnButtonInfo (null);
    }

	public void OnTransfer(){
		UIManager.ShowPopup("PopupTransfer");
	}

	/// <summary>
	/// その他
	/// </summary>
	public void OnOther(){
        UIManager.ShowPopup("PopupSettingOther");
	}
}
