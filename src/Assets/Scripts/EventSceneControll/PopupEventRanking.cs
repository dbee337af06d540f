/*
 * Holds the season background, season title, two ribbon images and player info background as
 * protected inspector fields for derived classes, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEventRanking : UIPopup
{
    //以降に表示されているシーズン情報
    [SerializeField]
    protected Image m_BgSeason;

    [SerializeField]
    protected Image m_TitleSeason;

    [SerializeField]
    protected Image m_Ribbon1;

    [SerializeField]
    protected Image m_Ribbon2;

    [SerializeField]
    protected Image m_BgPlayerInfo;
}
