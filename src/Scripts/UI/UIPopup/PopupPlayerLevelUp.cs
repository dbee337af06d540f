/*
 * Shows the player's level and the score bonus for that level, filling both values into the
 * labels' existing text as format templates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupPlayerLevelUp : UIPopup
{

    
    /// <summary>
    /// Subtracted from the master score_bonus before it is scaled to a percentage.
    /// </summary>
    const int SUBSTRACT_OFFSET = 1000;

    [SerializeField]
    private Text m_LabelLevelAmount;
    [SerializeField]
    private Text m_LabelLevelBonus;
    [SerializeField]
    private LevelStarWidget m_LevelWidget;


    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        // Without cached user info the popup hides itself at once and base.Init is never reached.
        if (UserDataManager.instance.CachedUserInfo == null)
        {
            Hide();   
            return;
        }
        SetupUI();
        base.Init(_Data, _CallBackOnDone);
    }

    void SetupUI()
    {
        ApiData.UserInfo user = UserDataManager.instance.CachedUserInfo;
        ApiData.UserInfo current = UserDataManager.instance.Proxy.UserInfoData.Clone<ApiData.UserInfo>();
        // level amount
        int preLevel = current.level;
        // For example, a score_bonus of 1150 becomes 150, then 15, and is shown as "15%".
        float preScoreBonus = MasterDataManager.instance.GetExpPlayerByLevel( preLevel ).score_bonus - SUBSTRACT_OFFSET;
        preScoreBonus *= 0.1f;

        // display
        m_LabelLevelAmount.text = string.Format( m_LabelLevelAmount.text, preLevel );
        m_LabelLevelBonus.text = string.Format( m_LabelLevelBonus.text, preScoreBonus + "%" );

        m_LevelWidget.Setup( preLevel ).Active( true );
    }
}
