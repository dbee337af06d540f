/*
 * Coin purchase popup. Init starts RequestListPayment, which fetches the purchasable entries from
 * the server, starts billing through PurchaseManager, asks the store for those product ids and
 * then builds one row with a buy button for each entry. OnBuy checks the configured coin cap and
 * then runs ExecBuy: the store purchase, sending the receipt and signature to the server,
 * refreshing user info, consuming the purchase and showing the before and after totals. If billing
 * start reports purchases that were not yet credited, RequestNotReceivedDiamond replays each
 * stored receipt to the server and consumes it before reloading the list. The _isBuy flag blocks
 * closing, the legal notice buttons and further buys while a purchase runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// ポップアップ：タツノコイン購入
/// </summary>
public class PopupDiamondBuy : UIPopup
{
    /// <summary>
    /// Title label, set to a fixed text in Init.
    /// </summary>
    [SerializeField]
    private Text m_lblTitle;

    // リスト
    [SerializeField]
    private GameObject m_ScrollViewContent;

    [SerializeField]
    private Button m_TokuteiSyotorihiki;

    [SerializeField]
    private Button m_SikinKessaiho;

    // サーバから送信された決済リスト
    private List<ApiData.PaymentListDiamond> m_ListPaymentDiamond = null;

    /// <summary>
    /// Packet of the latest RequestExecBuy call, polled by both ExecBuy and
    /// RequestNotReceivedDiamond.
    /// </summary>
    private HTTPPacket m_Packet;
    
    /// <summary>
    /// Passed to billingStart when billing is started.
    /// </summary>
    private const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

    /// <summary>
    /// Product ids in the same order as m_ListPaymentDiamond, sent to getProductList.
    /// </summary>
    List<string> m_ListProductId = new List<string>();
    /// <summary>
    /// Holds the product_id of the chosen entry; OnBuy sets it and ExecBuy passes it to
    /// itemPurchase.
    /// </summary>
    string payment_id;
    /// <summary>
    /// Price of the chosen entry; here it is only logged.
    /// </summary>
    int price;
    /// <summary>
    /// Set in OnBuy and cleared by OpExecBuy once ExecBuy has ended.
    /// </summary>
    bool _isBuy = false;

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        m_lblTitle.text = "タツノコイン購入";

        // Started after base.Init so that the list request runs with the popup already set up.
        StartCoroutine(RequestListPayment());
    }

    /// サーバに対してタツノコイン取得可能リストの取得を要求
    IEnumerator RequestListPayment()
    {
        // The wait overlay stays up until createListPayment, Hide or confirmNotReceivedDiamond
        // turns it off.
        UIManager.ConnectionWait(true);

        ((UnityEvent)gameObject.transform.Find("Background/btnHistoryPayment").GetComponent<EffectButton>().onClickWhenEffectOver).AddListener(delegate
        {
            UIManager.ViewHistory(TYPE_HISTORY.PAYMENT); // タツノコイン決済履歴
        });

        // Polls the busy flag once per second, then waits for the end of the frame before reading
        // the packet result.
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListBuyDiamond();
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            // 受信処理が終了するまで待つ
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForEndOfFrame();

        // リストの取得に失敗
        if (!HTTP.PacketSuccession(packetNumber))
        {
            // Hide also turns off the overlay and removes the coin status display.
            this.Hide();
            yield break;
        }

        // ディクショナリにリストを保存する
        m_ListPaymentDiamond = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListPaymentDiamond;

        // Rebuilt from scratch so that a rerun does not keep ids from an earlier list.
        m_ListProductId = new List<string>();
        for (int i = 0; i < m_ListPaymentDiamond.Count; i++)
        {
            m_ListProductId.Add(m_ListPaymentDiamond[i].product_id);
        }

        // Android 初期化
        StaticMonoBehaviour<PurchaseManager>.instance.billingStart(true, base64EncodedPublicKey);

        // 初期化が終了するまで待つ
        while (StaticMonoBehaviour<PurchaseManager>.instance.IsBusy)
        {
            // Waits each frame until PurchaseManager finishes starting billing.
            yield return null;
        }

        // 初期化に成功
        // いままで「instance already exists」で復帰していたことがあるので
        // これも成功として扱うように変更
        if (StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getIsSuccess()
            ||
            StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getMessage() == "instance already exists")
        {
            Debug.Log("PurchaseManager.instance.m_InitResult.getUnReflectionFlag() : " + StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getUnReflectionFlag());
            // タツノ受け取り未処理かどうか
            if (StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getUnReflectionFlag())
            {
                Debug.Log("PurchaseManager.instance.m_InitResult.getUnReflectionFlag() : " + StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getUnReflectionFlag());
                // タツノ受け取り未処理の確認メッセージを表示
                confirmNotReceivedDiamond();
                // Pending receipts come first: the product list is not requested here, and
                // RequestListPayment runs again once they have been received.
                yield break;
            }
        }
        else
        {
            // Any other start failure shows the store's error code and closes this popup.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["title"] = "エラー:" + StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getCode();
            dict["message"] = "初期化に失敗しました";
            dict["type"] = 0;
            UIManager.ShowPopup("PopupCommon", dict);
            this.Hide();
            yield break;
        }

        // 商品リストの取得
        StaticMonoBehaviour<PurchaseManager>.instance.getProductList(m_ListProductId);

        // 価格情報取得
        while (StaticMonoBehaviour<PurchaseManager>.instance.IsBusy)
        {
            // Waits each frame for the store's product data.
            yield return null;
        }

        Debug.Log("PurchaseManager.instance.m_ProductResult.getIsSuccess() : " + StaticMonoBehaviour<PurchaseManager>.instance.m_ProductResult.getIsSuccess());

        // Rows are built only after the store has returned the product data.
        if (StaticMonoBehaviour<PurchaseManager>.instance.m_ProductResult.getIsSuccess())
        {
            this.createListPayment();
        }
        else
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["title"] = "エラー:" + StaticMonoBehaviour<PurchaseManager>.instance.m_ProductResult.getCode();
            dict["message"] = "購入リストの取得に失敗しました";
            dict["type"] = 0;
            UIManager.ShowPopup("PopupCommon", dict);
            this.Hide();
            yield break;
        }
    }

    /// サーバから受け取ったリストを元ににトピックリストを生成
    private void createListPayment()
    {
        // Turning the overlay off here ends the wait that RequestListPayment started.
        UIManager.ConnectionWait(false);

        for (int i = 0; i < m_ListPaymentDiamond.Count; i++)
        {
            // One row per server entry, parented under the scroll content; the scale is reset to
            // one after reparenting.
            GameObject prefabPayment = ResourceManager.LoadPrefab("Prefabs/UI/ListPart_Diamond");

            prefabPayment.transform.Find("price/value").GetComponent<NumberManager>().Value = m_ListPaymentDiamond[i].price;
            prefabPayment.transform.Find("Diamonds/value").GetComponent<NumberManager>().Value = m_ListPaymentDiamond[i].coin;
            prefabPayment.transform.Find("Diamonds/info").GetComponent<Text>().text = m_ListPaymentDiamond[i].info;

            prefabPayment.transform.SetParent(m_ScrollViewContent.transform);
            prefabPayment.transform.localScale = Vector3.one;
            // Rows are named by the server id, while the buy button uses the list index.
            prefabPayment.name = m_ListPaymentDiamond[i].id.ToString();

			// A fresh string is made on each pass so that every listener passes its own row's
			// index; a delegate using i directly would capture the single shared loop variable.
			string id = i.ToString();
            ((UnityEvent)prefabPayment.transform.Find("btnBuy").GetComponent<EffectButton>().onClickWhenEffectOver).AddListener(delegate
			{
				OnBuy(id); // 購入実態リストを購入する
			});

            // The sale icon is shown only for sale_type 1, and only if the row prefab has that
            // child; other positive types get no extra marker.
            if (m_ListPaymentDiamond[i].sale_type > 0)
            {
                if (m_ListPaymentDiamond[i].sale_type == 1)
                {
                    if (prefabPayment.transform.Find("Diamonds/iconSale") != null)
                    {
                        if (prefabPayment.transform.Find("Diamonds/iconSale"))
                        {
                            prefabPayment.transform.Find("Diamonds/iconSale").gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    protected override void OnInitialized()
    {
        // CallBackからどのアイテムリストを購入するか決める
        if (null == m_Data)
        {
            // Null data closes the popup at once.
            this.Hide();
            return;
        }

        // タツノコイン数の表示
        StaticMonoBehaviour<StatusHandler>.instance.CloneStatus(StatusHandler.STATUS.Diamond, -1);
    }

    /// ポップアップを破棄する関数
    public override void Hide()
    {
        // Undoes OnInitialized and the coroutines: the overlay goes off and the coin status clone
        // is removed before the base popup hides.
        UIManager.ConnectionWait(false);
        StaticMonoBehaviour<StatusHandler>.instance.RemoveStatus(StatusHandler.STATUS.Diamond);
        base.Hide();
    }
    
    ///** ボタンコールバック **/

    /// 閉じるボタン
    public void OnClose()
    {
        // Closing is ignored while a purchase runs.
        if(_isBuy)
        {
            return;
        }
        this.Hide();
    }

    /// 特定商取引法の表記ボタン
    public void OnTokuteiShotorihiki()
    {
        if(_isBuy)
        {
            return;
        }

        Debug.Log("-------------------------------------------------- PopupDiamondBuy.OnTokuteiShotorihiki()");
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["title"] = "特定商取引法の表記";
        // The transactions page is built with an empty string, while the settlement page below
        // passes the user's crypted_user_id.
        dict["url"] = GlobalSettings.ConstPage("transactions_android", string.Empty);
        UIManager.ShowPopup("PopupWebview", dict, null);
    }

    /// 資金決済法に基づく表示ボタン
    public void OnSikinKessaiho()
    {
        if (_isBuy)
        {
            return;
        }

        Debug.Log("-------------------------------------------------- PopupDiamondBuy.OnSikinKessaiho()");
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["title"] = "資金決済法に基づく表示";
        string cuid = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
        dict["url"] = GlobalSettings.ConstPage("settlement", cuid);
        UIManager.ShowPopup("PopupWebview", dict, null);
    }

    /** ボタンコールバック ここまで **/

    public void OnBuy(string id)
    {
        // id is a list index in string form; it is parsed and logged before the busy check.
        Debug.Log("-------------------------------------------------- PopupDiamondBuy.OnBuy(id : " + id + ") --- product id : " + m_ListPaymentDiamond[int.Parse(id)].product_id);

        if (_isBuy)
        {
            return;
        }
        // The flag is set before the cap check below.
        _isBuy = true;

        // 商品IDの取得
        payment_id = m_ListPaymentDiamond[int.Parse(id)].product_id;
        price = m_ListPaymentDiamond[int.Parse(id)].price;
        Debug.Log("***** price : " + price);

        // 所持タツノコインが決められた上限を超える場合は処理を終了する
        int headerIconDiamond = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.diamondAll;
        int diamond = m_ListPaymentDiamond[int.Parse(id)].coin;
        int free_diamond = m_ListPaymentDiamond[int.Parse(id)].free_coin;
        // Current total plus the entry's paid and free coins, e.g. 9,000 + 1,000 + 200 = 10,200.
        int addDiamond = headerIconDiamond + diamond + free_diamond;

        // Cap is the sum of the paid and free maxima from server config, e.g. 5,000 + 5,000 =
        // 10,000, so 10,200 is refused; a value that is not numeric makes int.Parse throw.
        int maxDiamond = int.Parse(StaticMonoBehaviour<MasterDataManager>.instance.GetServerConfig(SERVER_CONFIG_ID.DIAMOND_MAX_PAY).value)
                       + int.Parse(StaticMonoBehaviour<MasterDataManager>.instance.GetServerConfig(SERVER_CONFIG_ID.DIAMOND_MAX_FREE).value);
        if (addDiamond > maxDiamond)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["title"] = "タツノコイン所持上限";
            dict["message"] = "タツノコインの所持上限を\n超えてしまうため\n購入できません";
            dict["type"] = 0;
            this.Hide();
            UIManager.ShowPopup("PopupCommon", dict);
            this.Hide();
            return;
        }

        //PopupDiamondBuyはこの処理で別オブジェクトに生成し直されるので、そちらで開放処理を行う
        StartCoroutine(OpExecBuy());
    }

    /// <summary>
    /// Running ExecBuy as a nested coroutine means _isBuy is cleared after whichever exit ExecBuy
    /// takes, as long as this object keeps running it.
    /// </summary>
    private IEnumerator OpExecBuy()
    {
        yield return ExecBuy();
        _isBuy = false;
    }

    private IEnumerator ExecBuy()
    {
        // Every row's buy button is disabled; only a successful consume turns them back on.
        UIManager.ConnectionWait(true);

        // 連打防止
        foreach(Transform obj in m_ScrollViewContent.transform)
        {
            if(obj.Find("btnBuy") != null)
            {
                if(obj.Find("btnBuy"))
                {
                    obj.Find("btnBuy").GetComponent<EffectButton>().enabled = false;
                }
            }
        }

        ApiData.UserInfo userInfo;
        userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
        // Paid plus free total before buying, later shown against the refreshed total.
        int diamondBefore = userInfo.diamond + userInfo.free_diamond;

        // Android 購入実行
        Debug.Log("-------------------------------------------------- PopupDiamondBuy.ExecBuy()");
        // Starts the store purchase, then polls each frame until PurchaseManager is idle.
        StaticMonoBehaviour<PurchaseManager>.instance.itemPurchase(payment_id);
        while (StaticMonoBehaviour<PurchaseManager>.instance.IsBusy)
        {
            yield return null;
        }
        Debug.Log("------------------------------ finish");

        if (!StaticMonoBehaviour<PurchaseManager>.instance.m_PurchaseResult.getIsSuccess())
        {
            Debug.Log("------------------------------ failed!!");
            UIManager.ConnectionWait(false);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Code -1005 is shown as a cancellation and leaves this popup open; any other code
            // shows the error and closes it.
            if(StaticMonoBehaviour<PurchaseManager>.instance.m_PurchaseResult.getCode() == -1005)
            {
                dict["title"] = "キャンセル";
                dict["message"] = "キャンセルしました";
            }
            else
            {
                dict["title"] = "エラー:" + StaticMonoBehaviour<PurchaseManager>.instance.m_PurchaseResult.getCode();
                dict["message"] = "購入処理に失敗しました";
                this.Hide();
            }
            dict["type"] = 0;
            UIManager.ShowPopup("PopupCommon", dict);
            yield break;
        }
        Debug.Log("------------------------------ successed!!");

        // APIキー検証および購入処理
        Debug.Log("------------------------------ Android RequestExecBuy");
        // The store receipt and signature go to the server; polling is once per second.
        m_Packet = StaticMonoBehaviour<UserDataManager>.instance.RequestExecBuy(StaticMonoBehaviour<PurchaseManager>.instance.m_PurchaseResult.getReceipt(),
                                                                                StaticMonoBehaviour<PurchaseManager>.instance.m_PurchaseResult.getSignature());
        while (m_Packet.isBusy)
        {
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForEndOfFrame();

        // If the server rejects the packet, the popup closes and the purchase is not consumed.
        if (!m_Packet.isSucceeded)
        {
            UIManager.ConnectionWait(false);
            this.Hide();
            yield break;
        }



        // ユーザ情報の取得
        HTTPPacket packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
        // Retries FetchUserInfo until it succeeds; a forced packet stops the coroutine at once.
        while (!packet.isSucceeded)
        {
            while (packet.isBusy)
            {
                yield return new WaitForSeconds(1f);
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


        // Androidは消費で自前検証も行うので、トランザクションをサーバへ送信できたらここに来る

        Debug.Log("------------------------------ Consume");
        // Consumes the purchase only after the server has accepted the receipt and user info has
        // been refreshed.
        StaticMonoBehaviour<PurchaseManager>.instance.itemConsume(StaticMonoBehaviour<PurchaseManager>.instance.m_PurchaseResult);
		while (StaticMonoBehaviour<PurchaseManager>.instance.IsBusy) {
			yield return null;
		}

		if (StaticMonoBehaviour<PurchaseManager>.instance.m_ConsumeResult.getIsSuccess()) {
			UIManager.ConnectionWait(false);

            // 連打防止解除
            foreach(Transform obj in m_ScrollViewContent.transform)
            {
                if(obj.Find("btnBuy") != null)
                {
                    if(obj.Find("btnBuy"))
                    {
                        obj.Find("btnBuy").GetComponent<EffectButton>().enabled = true;
                    }
                }
            }

            // ヘッダーアイコン表示切替
            userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
            // After total from the refreshed user info, e.g. Before 1,000 and After 1,550.
            int diamondAfter = userInfo.diamond + userInfo.free_diamond;
            UIManager.UpdateHeaderMenu();

            // 購入結果を表示
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["Before"] = diamondBefore;
            dict["After"] = diamondAfter;
            // Both totals are passed as boxed ints under "Before" and "After", which
            // PopupDiamondResult unboxes.
            UIManager.ShowPopup("PopupDiamondResult", dict);
        } else {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["title"] = "エラー:" + StaticMonoBehaviour<PurchaseManager>.instance.m_ConsumeResult.getCode();
			dict["message"] = "購入完了処理に失敗しました";
            dict["type"] = 0;
			this.Hide();
			UIManager.ShowPopup("PopupCommon", dict);
		}
        
    }



    /// タツノが受け取りきっていない場合の受け取り
    public void confirmNotReceivedDiamond()
    {
        // Clears the overlay so the dialog can be seen; the retrieval starts from the dialog's
        // done callback.
        UIManager.ConnectionWait(false);

		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["title"] = "タツノコイン受け取り";
        dict["message"] = "受け取り未完了の\nタツノコインがある可能性があります\nサーバに問い合わせを行います";
        dict["type"] = 0;
        UIManager.ShowPopup("PopupCommon", dict, delegate(object data)
        {
            StartCoroutine(RequestNotReceivedDiamond());
            RequestNotReceivedDiamond();
        });
    }

    // 受け取れていないタツノコインの受け取りをサーバに要求する
    IEnumerator RequestNotReceivedDiamond()
    {
        // 受け取りにかかる間の表示
        UIManager.ConnectionWait(true);

        // Receipts that billing start reported as not yet credited.
        List<ReceiptInfo> rList = StaticMonoBehaviour<PurchaseManager>.instance.m_InitResult.getReceiptInfoList();
        Debug.Log("********** not receive item count : " + rList.Count);
        // Receipts are sent one by one, each waiting for its packet and its consume before the
        // next.
        for (int i = 0; i < rList.Count; i++)
        {
            // APIキー検証および購入処理
            m_Packet = StaticMonoBehaviour<UserDataManager>.instance.RequestExecBuy(rList[i].getReceipt(),
                                                                                     rList[i].getSignatureAndroid());
            while (m_Packet.isBusy)
            {
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForEndOfFrame();

            // 消費多重呼び出しを防ぐために、通信に失敗してもここに来る
            StaticMonoBehaviour<PurchaseManager>.instance.itemConsume(rList[i]);
            while (StaticMonoBehaviour<PurchaseManager>.instance.IsBusy)
            {
                yield return null;
            }


            // 通信に失敗した場合
            if (!m_Packet.isSucceeded)
            {
                // 特定のエラーコードなら、購入完了と見なす
                long code = HTTP.GetStatus((string)m_Packet.response);
                // Status 50502 also deletes all stored receipts, refreshes the header and shows a
                // confirmation; on any failure the loop stops, so later receipts in the list are
                // not sent.
                if (code == 50502)
                {
                    AltaviaBillingManager.GetInstance().allReceiptDelete();
                    UIManager.UpdateHeaderMenu();
                    var confirmDict = new Dictionary<string, object>();
                    confirmDict["title"] = "タツノコイン受け取り確認:" + code;
                    confirmDict["message"] = "受け取り完了済であることを確認しました\nタツノコインの数に問題がありましたら\n上記コードとレシート情報を添付して\nお問い合わせください";
                    confirmDict["type"] = 0;
                    this.Hide();
                    UIManager.ShowPopup("PopupCommon", confirmDict);
                }

                UIManager.ConnectionWait(false);
                this.Hide();
                yield break;
            }
        }

        // 最新のタツノ情報を取得する
        HTTPPacket packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
        // 受信処理が終了するまで待つ
        while (!packet.isSucceeded)
        {
            // Same retry loop as in ExecBuy: poll once per second, stop if the packet is forced,
            // otherwise send again.
            while (packet.isBusy)
            {
                yield return new WaitForSeconds(1f);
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


        // The overlay goes off and the header refreshes only after user info has been loaded.
        UIManager.ConnectionWait(false);
        UIManager.UpdateHeaderMenu();
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["title"] = "タツノコイン受け取り";
        dict["message"] = "タツノコインの受け取りが完了しました";
        UIManager.ShowPopup("PopupBuyComplete", dict, delegate(object data)
        {
            // Once the completion popup is closed, the normal list load runs again, including
            // billing start.
            StartCoroutine(RequestListPayment());
        });

        yield break;




    }
}
