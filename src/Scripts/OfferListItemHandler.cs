/*
 * Base class for a row in the master/apprentice offer list. Setup stores the list type, the
 * relation data and a completion callback, then asks the subclass to build its UI. A UI event
 * passes an action number to OnOfferAction, which records it and invokes the matching On...
 * handler by name. Each handler asks for confirmation in a yes/no popup. On confirm, ExecAction
 * sends m_LastAction for the friend through UserDataManager, waits until that manager is idle, and
 * calls the subclass's OnActionComplete only when the packet succeeded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// オファーリスト項目 ハンドラクラス
/// </summary>
public abstract class OfferListItemHandler : MonoBehaviour {
    #region ---------- プロパティ

    /// <summary>LIST TYPE</summary>
    protected TRAINING_OFFER_LIST m_Type;
    /// <summary>師弟申請情報</summary>
    protected ApiData.TrainingRelationList m_Data;
    /// <summary>最後に実行したアクション</summary>
    protected TRAINING_OFFER_ACTION m_LastAction;
    #endregion


    #region ---------- コールバック

    /// <summary>完了時の処理</summary>
    public System.Action CallbackDoneAction;
    #endregion

    #region ---------- 抽象関数
    /// <summary>
    /// UI設定
    /// </summary>
    protected abstract void SetupUI();
    /// <summary>
    /// アクション実行完了
    /// </summary>
    protected abstract void OnActionComplete();
    #endregion

    #region  ---------- パブリック関数
    /// <summary>
    /// 初期設定
    /// </summary>
    /// <param name="data">師弟申請情報</param>
    public void Setup(TRAINING_OFFER_LIST type, ApiData.TrainingRelationList data, System.Action callbackDoneAction = null)
    {
        m_Type = type;
        m_Data = data;
        CallbackDoneAction = callbackDoneAction;
        // SetupUI runs last, so subclasses can already read m_Type, m_Data and CallbackDoneAction
        // while building the UI.
        SetupUI();
    }

    /// <summary>
    /// アクション発生時の共通処理
    /// </summary>
    /// <param name="action">イベントで呼ばれた時のアクション</param>
    public void OnOfferAction(int action)
    {
        // 最後のアクションを記憶する
        m_LastAction = (TRAINING_OFFER_ACTION)action;

        // メソッド名の解決
        string actionName = m_LastAction.ToString();
        // The handler is resolved by name at run time. The enum name, passed through StartCapital
        // and prefixed with "On", must equal one of the handler names below, such as OnSend_offer.
        // Renaming an enum member or a handler therefore breaks dispatch without any compile
        // error.
        actionName = MasterData.Utility.StartCapital(actionName);
        actionName = string.Format("On{0}", actionName);
        Invoke(actionName, 0.0f);
    }
    /// <summary>
    /// オファー送信
    /// </summary>
    public void OnSend_offer()
    {
        Debug.LogError("SendOffer");
		// The send and cancel texts insert MASTER when m_Data.is_master is true and ROOKIE
		// otherwise. The reject and accept handlers swap the two, so accepting with is_master true
		// reads as becoming ROOKIE.
		if(m_Data.is_master){
        	ShowPopupCommon(OFFER_TITLE, string.Format(SEND_ACTION_TEXT, MASTER));
		}else{
        	ShowPopupCommon(OFFER_TITLE, string.Format(SEND_ACTION_TEXT, ROOKIE));
		}
    }
    /// <summary>
    /// 送信オファー取り下げ
    /// </summary>
    public void OnCancel_sended_offer()
    {
        Debug.LogError("CancelOffer");
		if(m_Data.is_master){
        	ShowPopupCommon(OFFER_TITLE, string.Format(CANCEL_ACTION_TEXT, MASTER));
		}else{
        	ShowPopupCommon(OFFER_TITLE, string.Format(CANCEL_ACTION_TEXT, ROOKIE));
		}
    }
    /// <summary>
    /// 受信オファー断る
    /// </summary>
    public void OnCancel_received_offer()
    {
        Debug.LogError("CancelReceivedOffer");
		if(m_Data.is_master){
        	ShowPopupCommon(OFFER_TITLE, string.Format(REJECT_ACTION_TEXT, ROOKIE));
		}else{
        	ShowPopupCommon(OFFER_TITLE, string.Format(REJECT_ACTION_TEXT, MASTER));
		}
    }
    /// <summary>
    /// 受信オファー受け入れ
    /// </summary>
    public void OnAccept_offer()
    {
        Debug.LogError("AcceptOffer");
		if(m_Data.is_master){
        	ShowPopupCommon(OFFER_TITLE, string.Format(ACCEPT_ACTION_TEXT, ROOKIE));
		}else{
        	ShowPopupCommon(OFFER_TITLE, string.Format(ACCEPT_ACTION_TEXT, MASTER));
		}
    }
    /// <summary>
    /// 目標達成要求表示
    /// </summary>
    public void OnShowAchivement()
    {
        // The achievement popup receives the whole relation record under "friendData"; no
        // confirmation or request follows.
        var param = new Dictionary<string, object>();
        param["friendData"] = m_Data;
        UIManager.ShowPopup("PopupTrainingAchivement", param, null);
    }
    /// <summary>
    /// 共通ポップアップ表示
    /// </summary>
    /// <param name="title">ポップアップのタイトル</param>
    /// <param name="text">ポップアップに表示するメッセージ本文</param>
    private void ShowPopupCommon(string title, string text)
    {
        var param = new Dictionary<string, object>();
        param["title"] = title;
        param["message"] = text;
        // はい・いいえ ポップアップ
        param["type"] = 1;

        UIManager.ShowPopup("PopupCommon", param, (data) =>
        {
            // The popup result is read as a dictionary, and the request starts only when it holds
            // "confirm" set to true. Declining or closing without that key does nothing.
            if (data != null && ((Dictionary<string, object>)data).ContainsKey("confirm"))
            {
                if ((bool)((Dictionary<string, object>)data)["confirm"])
                {
                    // リクエストを実行
                    StartCoroutine("ExecAction");
                }
            }
        });
    }

    /// <summary>
    /// 実際に要請命令を実行
    /// </summary>
    /// <returns></returns>
    private IEnumerator ExecAction()
    {
        // m_LastAction is read here, after confirmation, so the action sent is the one recorded by
        // the latest OnOfferAction call.
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.SendRequestMasterOrRookie(m_Data.friend_id, m_LastAction);

        // Polls every half second until UserDataManager is no longer busy, then waits one more
        // frame before checking the packet number returned by the send.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForEndOfFrame();

        // On a failed packet the coroutine ends without calling OnActionComplete, so the subclass
        // is not notified.
        if (!HTTP.PacketSuccession(packetNumber))
            yield break;

        OnActionComplete();
    }
    #endregion

    #region ---------- 定数
    /// <summary>ポップアップのタイトル：オファー確認</summary>
    private const string OFFER_TITLE = "オファー確認";
    /// <summary>送信アクション時のメッセージ</summary>
    private const string SEND_ACTION_TEXT = "{0}オファーを出します。\nよろしいですか？";
    /// <summary>要請取り下げアクション時のメッセージ</summary>
    private const string CANCEL_ACTION_TEXT = "{0}オファーを取り下げます。\nよろしいですか？";
    /// <summary>要請拒否アクション時のメッセージ</summary>
    private const string REJECT_ACTION_TEXT = "{0}オファーをお断りします。\nよろしいですか？";
    /// <summary>要請受諾アクション時のメッセージ</summary>
    private const string ACCEPT_ACTION_TEXT = "オファーを受けて、{0}になります。\nよろしいですか？";

	/// <summary>師匠</summary>
    private const string MASTER = "師匠";
	/// <summary>弟子</summary>
    private const string ROOKIE = "弟子";
    #endregion
}
