/*
 * Age confirmation before buying coins: YES records completion through CryptographicProtection,
 * opens PopupDiamondBuy with an empty data dictionary and closes itself, while NO only closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupDiamondBuyConfirmAge : UIPopup
{
    [SerializeField]
    private GameObject m_BtnConfirm;

    [SerializeField]
    private GameObject m_BtnOK;

    [SerializeField]
    private Text m_lblBody;

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);
        // The OK button starts hidden, and nothing in this class shows it again.
        m_BtnOK.SetActive(false);
    }

    //はい
    public void OnYES()
    {
        CryptographicProtection.CreateFinishConfirmAge();
        // An empty dictionary is passed rather than null.
        UIManager.ShowPopup("PopupDiamondBuy", new Dictionary<string, object>(), null);
        this.Hide();
    }

    //いいえ
    public void OnNO()
    {
        this.Hide();
    }
}
