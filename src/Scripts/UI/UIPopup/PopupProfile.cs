/*
 * Fills a profile popup with the user's name, ID, transfer code, login-day count and front
 * character card and level, all read from UserDataManager's proxy during Init. Button handlers
 * copy the shown ID or code to the clipboard or open a name editor that refreshes the name when
 * done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupProfile : UIPopup
{

    [SerializeField]
    private GameObject m_FrontCharacterSpawn;
    [SerializeField]
    private LevelStarWidget m_FrontLevel;
    [SerializeField]
    private Image m_SupportCharacterImage;
    [SerializeField]
    private LevelStarWidget m_SupportLevel;

    [SerializeField]
    private Text m_NameLabel;
    [SerializeField]
    private Text m_IdLabel;

    [SerializeField]
    private Text m_CodeLabel;

    [SerializeField]
    private NumberManager m_HighScoreLabel;

    [SerializeField]
    Image _imageCharacter;
    [SerializeField]
    NumberManager _CharacterLevel;
    [SerializeField]
    Text _textTotalLogin;

    /// <summary>
    /// The base Init runs first so the popup is set up before the Setup methods write its widgets.
    /// </summary>
    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);
        SetupName();
        SetupId();
        SetupCode();
        SetupFrontChara();
        SetupTotalLogin();
    }

    void SetupName()
    {
        string name = UserDataManager.instance.Proxy.UserInfoData.name;
        m_NameLabel.text = name;
    }


    void SetupId()
    {
        m_IdLabel.text = UserDataManager.instance.Proxy.UserInfoData.crypted_user_id;
    }
    void SetupCode()
    {
        m_CodeLabel.text = UserDataManager.instance.Proxy.UserInfoData.transfer_code;
    }


    /// <summary>
    /// The same front character master ID picks both the card image and the owned character whose
    /// level is shown.
    /// </summary>
    void SetupFrontChara()
    {
        int currentFrontCharaId = UserDataManager.instance.Proxy.FrontChara;
        ResourceManager.instance.SetupCharacterCardById( currentFrontCharaId , _imageCharacter );
        ApiData.UserCharacter currentChara = UserDataManager.instance.GetUserCharacterByMasterId( currentFrontCharaId );
        _CharacterLevel.forceSetValue( currentChara.level );
    }

    void SetupTotalLogin()
    {
        int currentFrontCharaId = UserDataManager.instance.Proxy.FrontChara;
        ApiData.UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;
        _textTotalLogin.text = userInfo.login_days.ToString();
    }

    /// <summary>
    /// Copies the label's current text instead of re-reading user data, then confirms through the
    /// common popup.
    /// </summary>
    public void OnCopy()
    {
        Clipboard.Copy( m_IdLabel.text );
        Dictionary<string, object> p = new Dictionary<string, object>();
	    p["title"] = "プロフィール";
	    p["message"] = "IDをコピーしました";
	    p["type"] = 0;
	    UIManager.ShowPopup("PopupCommon", p, null);
    }

    /// <summary>
    /// The callback ignores its argument and re-reads the name, so the label updates after editing.
    /// </summary>
    public void OnNameChange()
    {
        UIManager.ShowPopup( "PopupNameEdit", null, delegate ( object dict )
        {
            SetupName();
        } );
    }

    public void OnCopyCode()
    {
        Clipboard.Copy(m_CodeLabel.text);
    }
}
