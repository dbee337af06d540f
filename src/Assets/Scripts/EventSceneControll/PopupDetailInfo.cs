/*
 * Popup that shows a title and a scrollable detail text, taken from the "title" and "detail"
 * entries of its data when it is initialised.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポップアップ:詳細
/// </summary>
public class PopupDetailInfo : UIPopup
{
    //タイトル
    [SerializeField]
    private Text m_TitleLable;

    // 詳細テキスト
    [SerializeField]
    private Text m_DetailLabel;

    // スクロールバー
    [SerializeField]
    private Scrollbar m_ScrollBar;

    protected override void OnInitialized()
    {
        // スクロールバーの初期値を最上部にする
        m_ScrollBar.value = 1.0f;

        // CallBackからどのシーンの詳細を表示すか決める
        if (null == m_Data)
        {
            return;
        }

        // Both keys must be present and must hold strings; a missing key or a wrong type throws,
        // and the title is then left unset.
        string detailText = (string)m_Data["detail"];
        m_DetailLabel.text = detailText;

        string title = (string)m_Data["title"];
        m_TitleLable.text = title;
    }

}
