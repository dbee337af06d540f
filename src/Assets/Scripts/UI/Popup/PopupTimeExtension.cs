/*
 * Shows how many diamonds a continue costs, with the player's balance before and after paying.
 * Init reads the cost from the puzzle continue info and closes at once if there is none. The
 * balance is paid plus free diamonds. Hide leaves a result entry in the data, which is false
 * unless one was already set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupTimeExtension : UIPopup
{
    [SerializeField]
    private Text m_ExplanationLabel;
    [SerializeField]
    private Text m_BeforeConsume;
    [SerializeField]
    private Text m_AfterConsume;

    private int cost;
    private float extension;
    private int totalDiamond;

    private bool m_SelectExtension;
    private bool m_IsContinue;

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        // Hide writes its default result into this fresh dictionary, so Init must run before Hide.
        m_Data = new Dictionary<string, object>();

		ApiData.ContinueInfo contInfo = PuzzleDataManager.continueInfo;
		if (contInfo != null)
		{
			cost = contInfo.diamond;
			UpdateTotalDiamond();
			SetupUI();
		}
		else 
		{
			Hide();		
		}
    }

    private void UpdateTotalDiamond()
    {
        ApiData.UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;

        totalDiamond = userInfo.diamond + userInfo.free_diamond;
    }

    private void SetupUI()
    {
        string format = m_ExplanationLabel.text;
        // The label's design-time text serves as the format string, and {0} becomes the cost.
        m_ExplanationLabel.text = string.Format(format, cost);

        m_BeforeConsume.text = totalDiamond + "";
        // A negative remainder shows the not-enough text instead. Balance 5 with cost 10 shows
        // that text; balance 12 with cost 10 shows 2.
        if (totalDiamond - cost >= 0)
        {
            m_AfterConsume.text = (totalDiamond - cost) + "";
        }
        else
        {
            m_AfterConsume.text = "たりません";
        }
    }

	public void OnExtension()
	{
	}

    private void OnDiamondBuy(object data)
    {
        m_IsContinue = false;

        UpdateTotalDiamond();
        SetupUI();
    }

    public override void Hide()
    {
		if (!m_Data.ContainsKey("result")) {
			m_Data["result"] = false;
		}
		base.Hide ();
    }
}
