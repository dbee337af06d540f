/*
 * Secondary settings list. Each page handler builds a dictionary with "title" and "url" and opens
 * PopupWebview with it. The URL comes from GlobalSettings, given a page key and, for the
 * payment-law pages, the current user's crypted_user_id. The version label is filled the same way
 * as in PopupSetting: the serialized text is the format template.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// そのほか
/// </summary>
public class PopupSettingOther : UIPopup
{
    /// <summary>
    /// バージョン表示用のテキスト
    /// </summary>
    [SerializeField]
    private Text m_Version = null;

	override public void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);
        m_Version.text = string.Format(m_Version.text, VersionFetch.ApplicationVersion, StaticMonoBehaviour<ResourceManager>.instance.SERVER_VERSION);
	}

    /// <summary>
    /// 利用規約
    /// </summary>
    public void OnAgreement()
    {
        var popupWebviewParam = new Dictionary<string, object>();
        popupWebviewParam["title"] = "利用規約";
        // The terms page needs no user value, so an empty string is passed as the user parameter.
        popupWebviewParam["url"] = GlobalSettings.ConstPage("terms_first_android", string.Empty);
        UIManager.ShowPopup("PopupWebview", popupWebviewParam);
    }

    /// <summary>
    /// 資金決済法に基づく表示
    /// </summary>
    public void OnSikinKessaiho()
    {
        var popupWebviewParam = new Dictionary<string, object>();
        popupWebviewParam["title"] = "資金決済法に基づく表示";
        // The ID is read at click time, so the page reflects whichever user info is loaded when
        // the button is pressed.
        string zentalixCode = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
        popupWebviewParam["url"] = GlobalSettings.ConstPage("settlement", zentalixCode);
        UIManager.ShowPopup("PopupWebview", popupWebviewParam);

    }

    /// <summary>
    /// 特定商取引法に基づく表記
    /// </summary>
    public void OnTokuteiShotorihiki()
    {
        var popupWebviewParam = new Dictionary<string, object>();
        popupWebviewParam["title"] = "特定商取引法の表記";
        string zentalixCode = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
        popupWebviewParam["url"] = GlobalSettings.ConstPage("transactions_android", zentalixCode);
        UIManager.ShowPopup("PopupWebview", popupWebviewParam);
    }

    /// <summary>
    /// 権利表記
    /// </summary>
    public void OnLicense()
    {
        var popupWebviewParam = new Dictionary<string, object>();
        popupWebviewParam["title"] = "権利表記";
        // The license page has its own URL builder and takes no user parameter.
        popupWebviewParam["url"] = GlobalSettings.LicensePage();
        UIManager.ShowPopup("PopupWebview", popupWebviewParam);
    }
}
