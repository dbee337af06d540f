/*
 * Shows the last used deck in the frame slots and totals the HP and heal values the frames report.
 */
using ApiData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 編成画面のデッキ（最後に使ったデッキのメンバーと合計値）
/// </summary>
public class DeckFrame : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    DeckCharaFrame[] charaFrames;
    [SerializeField]
    Text textTotalHp;
    [SerializeField]
    Text textTotalHeel;

    #endregion

    public void Init()
    {
        UserCharacterSet deck = UserDataManager.instance.Proxy.UserPartyChara;

        int totalHp = 0;
        int totalHeel = 0;

        for (int i = 0; i < charaFrames.Length; i++)
        {
            // Slots past the deck's list get the empty id; with 3 ids and 5 frames, frames 3 and 4
            // are empty.
            int charaId = (i < deck.chara_id.Count) ? deck.chara_id[i] : DeckUtility.NO_SET_CHARA_ID;

            charaFrames[i].MenberIndex = i;
            // The second argument is true for an empty slot.
            charaFrames[i].Setup(charaId, !DeckUtility.IsSetCharacter(charaId));

            totalHp += charaFrames[i].GetHp();
            totalHeel += charaFrames[i].GetHeel();
        }

        textTotalHp.text = totalHp.ToString();
        textTotalHeel.text = totalHeel.ToString();
    }
}
