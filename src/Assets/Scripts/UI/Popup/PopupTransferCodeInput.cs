/*
 * Signs the player in on this device with a transfer email and password. OnClick_OK checks that
 * both fields are non-blank, then FetchTransferDo sends them to the server; a non-empty user_id in
 * the reply means success. On success the local user is replaced: the secure user and PlayerPrefs
 * are wiped, the UUID is kept, the new user is created, the transfer credentials are saved again,
 * and user info and characters are reloaded. The callback then shows either the success dialog,
 * which closes this popup, or the error text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTransferCodeInput : UIPopup {

    #region 変数宣言

    //戻るボタン
    [SerializeField]
    private RectTransform btnBack;

    //OKボタンポジション
    [SerializeField]
    private RectTransform btnOk;

    private float centerPositionX_btnBack = -143f;

    /// <summary> エラーメッセージ </summary>
    [SerializeField]
    private Text txtError;

    [SerializeField]
    private RectTransform txtClose;

    [SerializeField]
    private Text txt01;
    [SerializeField]
    private RectTransform txt02;
    [SerializeField]
    private RectTransform txt03;

    #region 引き継ぎ認証

    [SerializeField]
    private InputField InputMail;
    [SerializeField]
    private Text InputMailCaution;
    [SerializeField]
    private InputField InputPass;
    [SerializeField]
    private Text InputPassCaution;

    #endregion

    //背景
    [SerializeField]
    private RectTransform background;
    public float MinHeight = 300;    //背景の最小値

    /// <summary>
    /// After the request, textSuccess is shown in a common dialog; otherwise errorText1 or
    /// errorText2 goes into txtError, depending on IsSamePhone.
    /// </summary>
    private string textSuccess = "無事引き継ぎが行われました\n引き続き\n「タツノコパズルヒーローズ～ドロンジョ様におしおきだべぇ～」\nをお楽しみください";
    private string errorText1 = "コードが一致しません";
    private string errorText2 = "現在利用中のユーザーです";

    #endregion

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        // Each time the popup opens, the error text starts hidden and the input fields start
        // visible.
        txtError.gameObject.SetActive(false);
        txt03.gameObject.SetActive(true);
        txt02.gameObject.SetActive(true);
        InputMail.gameObject.SetActive(true);
        InputPass.gameObject.SetActive(true);
    }

    //入力送信のボタン
    public void OnClick_OK()
    {
        string inputMail = InputMail.text;
        string inputPass = InputPass.text;
        Debug.Log("***** inputMail : " + inputMail);

        InputMailCaution.text = string.Empty;
        InputPassCaution.text = string.Empty;

        // Trim is used only for the blank test; the text is sent untrimmed. Both warnings can show
        // at once.
        if (string.IsNullOrEmpty(inputMail.Trim()) || string.IsNullOrEmpty(inputPass.Trim()))
        {
            if (string.IsNullOrEmpty(inputMail.Trim()))
            {
                InputMailCaution.text = "メールアドレスを入力してください";
            }

            if (string.IsNullOrEmpty(inputPass.Trim()))
            {
                InputPassCaution.text = "パスワードを入力してください";
            }
            return;
        }

        // エラーメッセージを非表示
        txtError.gameObject.SetActive(false);

        // The lambda runs only when FetchTransferDo reaches one of its callback calls.
        StartCoroutine(FetchTransferDo((isSuccess) =>
        {
            if (isSuccess)
            {
               Helper.ShowPopupCommon("データ引き継ぎ", textSuccess, delegate { Hide(); });
            }
            else
            {
                txtError.gameObject.SetActive(true);
            }
        }, inputMail, inputPass));
    }

    //戻るボタン
    public void OnClick_Back()
    {
        Hide();
    }

    protected override void OnFinal()
    {
        base.OnFinal();
    }

    // サーバ処理
    private IEnumerator FetchTransferDo(BoolParameterDel onServerCallback, string inputMail, string inputPass)
    {
        // Polls IsBusy once per frame. If the packet failed, txtError is emptied and the callback
        // gets false, so the error object becomes visible with no text.
        int packetNumber = StaticMonoBehaviour<ApiDataManager>.instance.RequestTransferDoVer2(inputMail, inputPass);
        while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        if (HTTP.PacketSuccession(packetNumber) == false)
        {
            txtError.text = string.Empty;
            if (onServerCallback != null)
            {
                onServerCallback(false);
            }

            yield break;
        }

        ApiData.TransferDo transferDo = (ApiData.TransferDo)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.TRANSFER_DO);

        bool isSccuess = string.IsNullOrEmpty(transferDo.user_id) ? false : true;

        if (isSccuess)
        {
            // These are read before the wipe below: the UUID is written back afterwards, and the
            // crypt id is passed to CreateUser.
            string uuid = CryptographicProtection.GetUUId();
            string crypt = CryptographicProtection.GetCryptId();

            //SecureUserBridgeのユーザーを削除
            CryptographicProtection.DeleteUser();

            //プレイヤープレフスを初期化
            PlayerPrefs.DeleteAll();

            //キャッシュの破棄
            Caching.ClearCache();

            //UUIDの更新
            CryptographicProtection.SetUUId(uuid);

            //UserIDの更新
            CryptographicProtection.CreateUser(transferDo.user_id, crypt, transferDo.miladex_user_id);

            //新しいユーザーデータを作成（ユーザー削除しているのでリセットしておく）
            StaticMonoBehaviour<UserDataManager>.instance.Reset();

            //保存できるか分からない（削除する可能性があるかもしれない）のでここで保存しておく※再ダウンロードしたときの为
            PlayerPrefs.SetString(PopupTransferCode.SAVE_TOKEN_MAIL , transferDo.account_info.acount);
            // DeleteAll above removed the transfer keys, so the account and password returned by
            // the server are stored again. SavePass keeps only the masked password and its hash.
            PopupTransferCode.SavePass(transferDo.account_info.password);

            #region 再度ユーザーデータ処理
            // Retries until a fetch succeeds. While the packet is busy it waits one second at a
            // time, then one frame. If the packet reports isForced, the coroutine ends and the
            // callback is never called. Characters are fetched the same way, and only after user
            // info succeeds.
            var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
            while (!packet.isSucceeded) 
            {
                while (packet.isBusy) {
                yield return new WaitForSeconds(1.0f);
                }
                yield return new WaitForEndOfFrame();        
                if (packet.isForced) 
                {
                yield break;
                }
                if (!packet.isSucceeded) 
                {
                packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
                }
            }
            packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters (false);
            while (!packet.isSucceeded) 
            {
                while (packet.isBusy) 
                {
                    yield return  new WaitForSeconds(1.0f);
                }
                yield return new WaitForEndOfFrame();
                if (packet.isForced) 
                {
                    yield break;
                }
                if (!packet.isSucceeded) 
                {
                    packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
                }
            }
            #endregion
        }
        else
        {
            // The server's IsSamePhone flag picks which failure message is shown.
            if (transferDo.IsSamePhone == false)
            {
              txtError.text = errorText1;
            }
            else
            {
                txtError.text = errorText2;
            }
        }

        // This is reached after a success, once both fetches are done, and after a reply with no
        // user_id.
        if (onServerCallback != null)
        {
            onServerCallback(isSccuess);
        }
    }
}
