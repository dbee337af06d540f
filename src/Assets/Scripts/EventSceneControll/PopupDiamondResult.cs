/*
 * Shows the coin totals before and after a purchase, formatted with digit grouping, from the
 * "Before" and "After" int entries of the popup data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

///-----------------------------------------------------------
/// ポップアップ：タツノコイン決済完了
///-----------------------------------------------------------

public class PopupDiamondResult : UIPopup
{

    // 購入前の所持タツノ
    [SerializeField]
    private Text m_BeforeDiamond;

    // 購入後の所持タツノ
    [SerializeField]
    private Text m_AfterDiamond;
	
    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        // エラー処理
        if (null == m_Data)
        {
            // Null data closes the popup before any label is set.
            this.Hide();
            return;
        }

        // 結果の表示
        SetupDiamondResult();
	}

    // 結果を作成
    void SetupDiamondResult()
    {
        // Both entries must be boxed ints; a missing key or another type throws.
        int dBefore = (int)m_Data["Before"];
        int dAfter = (int)m_Data["After"];

        // {0:n0} groups digits and drops decimals, e.g. 12345 shows as 12,345 in a culture that
        // uses commas.
        m_BeforeDiamond.text = string.Format("{0:n0}", dBefore);
        m_AfterDiamond.text = string.Format("{0:n0}", dAfter);
    }


}
