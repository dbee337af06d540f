/*
 * Shows a continue offer whose label template and counter both display the diamond cost. Yes sets
 * confirm in the shared data and closes; No closes and passes the done callback on to a follow-up
 * confirmation popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupContinue : UIPopup
{

    // 表示するラベルにフィールドを加える
    [SerializeField]
    private Text m_ExplanationLabel;

    [SerializeField]
    private NumberManager m_ConsumeDiamond;

    // コンティニューに必要なコスト
    private int cost;

    // 初期化
    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);
        cost = 20;
        SetupUI();
    }

    // UIの作成
    private void SetupUI()
    {
        string outputMessage = m_ExplanationLabel.text;
        // The label's current text serves as the format template, so a placeholder such as "{0}"
        // becomes "20".
        m_ExplanationLabel.text = string.Format(outputMessage, cost);

        m_ConsumeDiamond.Value = cost;
    }

    /// はいボタン
    public void OnYes()
    {
        
        // コンティニューするフラグをセット
        m_Data["confirm"] = true;

        // ポップアップを閉じる
        this.Hide();
    }

    /// いいえボタン
    public void OnNo()
    {
        // コンティニューしない確認ポップアップへ
        System.Action<object> callBackOnDone = m_CallBackOnDone;
        // Taken and cleared before hiding so that only the follow-up popup holds the callback.
        m_CallBackOnDone = null;
        this.Hide();
        UIManager.ShowPopup("PopupConfirmNoContinue", new Dictionary<string, object>(), callBackOnDone);
    }

}
