/*
 * Popup that shows the title and message strings from its data and closes when OK is pressed. Init
 * needs both keys, each holding a string, and runs base.Init first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

///-----------------------------------------------------------
/// ポップアップ：タツノコイン受け取り完了
///-----------------------------------------------------------

public class PopupBuyComplete : UIPopup
{
    [SerializeField]
    private Text m_Title;

    [SerializeField]
    private Text m_Message;

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        m_Title.text = (string)_Data["title"];
        m_Message.text = (string)_Data["message"];
    }

    /// OKボタン
    public void OnOK()
    {
        this.Hide();
    }
}
