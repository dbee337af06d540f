/*
 * Entry popup for account transfer. One button opens the code registration popup and the other
 * opens the code input popup, and each closes this popup after opening the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTransfer : UIPopup {

    [SerializeField]
    private EffectButton btnCode;

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        //ユーザーを作成していないときは　ロック
        btnCode.enabled = CryptographicProtection.IsUserCreated();

        base.Init(_Data,_CallBackOnDone);
    }

    //機種変更ボタン
    public void OnClick_ChangePhoneType()
    {
        UIManager.ShowPopup ("PopupTransferCode", null, null);
        Hide();
    }

    public void OnClick_Transfer()
    {
        UIManager.ShowPopup ("PopupTransferCodeInput", null, null);
        Hide();
    }
}
