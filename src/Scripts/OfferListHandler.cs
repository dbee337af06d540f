/*
 * Fills one of three UI list containers with training offer entries fetched through the user data
 * manager. Setup hides every no-data display, stores the list type and starts the FetchData
 * coroutine. FetchData locks the parent popup, sends the request and polls until the manager is
 * idle, then shows either the no-data display or one item per entry. The stored type picks the
 * container, the item prefab and the no-data display to use. Each item receives DoneOfferAction as
 * a callback, which clears the views once the request list becomes empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// オファーリスト ハンドラクラス
/// </summary>
public class OfferListHandler : MonoBehaviour
{
    #region ---------- フィールド
    [SerializeField]
    private Transform m_FriendListContent;
    [SerializeField]
    private Transform m_SendedListContent;
    [SerializeField]
    private Transform m_ReceivedListContent;

    /// <summary>
    /// Indexed by the integer value of the list type, so element order must match the enum. Element
    /// 0 must also carry a Text component for the messages set in DoneMaxMasterAndRookie.
    /// </summary>
    [SerializeField]
    private GameObject[] m_NoDataDisplay;
    #endregion

    #region ---------- プロパティ
    /// <summary>
    /// Must be assigned before Setup, because FetchData calls SwitchLock on it without a null
    /// check.
    /// </summary>
    public PopupTrainingOfferList ParentPopup;
    #endregion

    #region ---------- 定数
    /// <summary>リストアイテムプレハブ</summary>
    private const string FRIEND_LIST_ITEM = "Prefabs/UI/Widget/SendListItem";
    /// <summary>送信済リストアイテムプレハブ</summary>
    private const string SENDED_LIST_ITEM = "Prefabs/UI/Widget/SendedListItem";
    /// <summary>受信リストアイテムプレハブ</summary>
    private const string RECEIVED_LIST_ITEM = "Prefabs/UI/Widget/ReseptionListItem";
    #endregion

    /// <summary>
    /// Set by Setup and read by every later step to choose the container, prefab and no-data
    /// display.
    /// </summary>
    private TRAINING_OFFER_LIST m_Type;
    #region ---------- パブリック関数
    /// <summary>
    /// 初期設定
    /// </summary>
    /// <param name="listType">リストタイプ(送信/ 送信済 / 受信)</param>
    public void Setup(TRAINING_OFFER_LIST listType)
    {
        for(int i = 0; i < m_NoDataDisplay.Length; i++) m_NoDataDisplay[i].SetActive(false);

        m_Type = listType;
        // The coroutine is started by its name as a string, so renaming FetchData breaks this call
        // without a compile error.
        StartCoroutine("FetchData");
    }
    /// <summary>
    /// 師弟関係要請データ取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator FetchData()
    {
        ParentPopup.SwitchLock(true);
        UIManager.ConnectionWait(true);

        // The returned packet number is kept so that success can be checked after the wait.
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestOfferList(m_Type);

        // Polls every half second, so completion can be noticed up to 0.5 s late.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForEndOfFrame();

        // The lock and the connection indicator are released before the success check, so both the
        // failure path and the success path leave the popup usable.
        ParentPopup.SwitchLock(false);
        UIManager.ConnectionWait(false);

        // 要求データ取得失敗時
        if (!HTTP.PacketSuccession(packetNumber))
        {
            SetupNoData();
            yield break;
        }
        SetupUI();
    }

    /// <summary>
    /// UI設定
    /// </summary>
    public void SetupUI()
    {
        // 師弟関係要請情報
        var requestList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TrainingRequestList;

        // 要求データ取得失敗時
        if(requestList == null)
        {
            SetupNoData();
            return;
        }

		// An empty list is handled the same way as a null one and shows the no-data display.
		if (requestList.Count <= 0)
		{
        	SetupNoData();
			return;
		}

        SetupList(requestList);
    }
    /// <summary>
    /// データなしの時の挙動
    /// </summary>
    private void SetupNoData()
    {
        Transform parent = ParentContainerByType();
        // Children are removed from the last index down to the first, so earlier indices stay
        // valid while the loop runs.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(parent.GetChild(i).gameObject);
        }
		// For example, a type with integer value 2 activates m_NoDataDisplay[2].
		m_NoDataDisplay[(int)m_Type].SetActive(true);
    }
    #endregion

    #region ---------- プライベート関数
    /// <summary>
    /// リスト種別ごとの親コンテナ取得
    /// </summary>
    /// <returns>親コンテナTransform</returns>
    private Transform ParentContainerByType()
    {
		if(m_Type == TRAINING_OFFER_LIST.FRIEND_LIST){
        	return m_FriendListContent;
		}else if(m_Type == TRAINING_OFFER_LIST.SENDED_LIST){
        	return m_SendedListContent;
		}else if(m_Type == TRAINING_OFFER_LIST.RECPTION_LIST){
            return m_ReceivedListContent;
		}

		// Any type not matched above falls back to the friend list container.
		return m_FriendListContent;
    }
    /// <summary>
    /// リストの種別ごとのアイテムプレハブ取得
    /// </summary>
    /// <returns>リストアイテム</returns>
    private string ListItemPrefab()
    {
		if(m_Type == TRAINING_OFFER_LIST.SENDED_LIST){
			return SENDED_LIST_ITEM;
		}else if(m_Type == TRAINING_OFFER_LIST.RECPTION_LIST){
			return RECEIVED_LIST_ITEM;
		}
		return FRIEND_LIST_ITEM;
    }

    /// <summary>
    /// リスト設定
    /// </summary>
    /// <param name="data">師弟関係要請リスト</param>
    private void SetupList(List<ApiData.TrainingRelationList> data)
    {
        // nullチェック
        if (data == null) return;

        Transform parent = ParentContainerByType();

        // 一度空にする
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(parent.GetChild(i).gameObject);
        }

        // リスト生成
        for (int i = 0; i < data.Count; i++)
        {
            AddListItem(data[i], parent);
        }
    }

    /// <summary>
    /// 友達リスト向けの要素追加
    /// </summary>
    /// <param name="data">師弟関係要請情報</param>
    /// <param name="parent">親コンテナ(Transform)</param>
    private void AddListItem(ApiData.TrainingRelationList data, Transform parent)
    {
        GameObject listItem = ResourceManager.LoadPrefab(ListItemPrefab());
        UIUtil.AddChild(parent.gameObject, listItem);

        // The item receives the list type, its entry and the completion callback.
        listItem.GetComponent<OfferListItemHandler>().Setup(m_Type, data, DoneOfferAction);
    }
    /// <summary>
    /// 師匠のマックスと弟子のマックスの場合
    /// </summary>
    public void DoneMaxMasterAndRookie()
    {
        // 師匠・弟子の登録が最大の５件である場合
        if ((StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.is_rookie 
            && StaticMonoBehaviour<UserDataManager>.instance.Proxy.MasterAndRookieList.Count >= 1)
            || !StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.is_rookie
            && StaticMonoBehaviour<UserDataManager>.instance.Proxy.MasterAndRookieList.Count >= 6)
        {
            // Reached for a rookie with at least 1 entry, or for a non-rookie with at least 6. For
            // a non-rookie with 6 entries, all displays are hidden, display 0 shows the limit
            // message and the friend list is emptied.
            for (int i = 0; i < m_NoDataDisplay.Length; i++)
            {
                m_NoDataDisplay[i].gameObject.SetActive(false);
            }
            m_NoDataDisplay[0].SetActive(true);
            m_NoDataDisplay[0].GetComponent<Text>().text = "これ以上師匠・弟子を登録することができません";
            for (int i = m_FriendListContent.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_FriendListContent.GetChild(i).gameObject);
            }
        }
        else
        {
            // Only the text is changed here, and visibility is left to SetupNoData.
            m_NoDataDisplay[0].GetComponent<Text>().text = "オファーを出せる友達がいません";
        }
    }

    /// <summary>
    /// 正常にオファーを処理したら
    /// </summary>
    private void DoneOfferAction()
    {
        // 師匠・弟子登録要請情報
        var requestList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TrainingRequestList;

        // 要請情報あり、または空になったら
        if (requestList != null && requestList.Count > 0) 
            return;
        else
            SetupNoData();

        // 友達リストをクリアする
        for (int i = m_FriendListContent.childCount - 1; i >= 0; i--)
        {
            // The friend list is cleared whatever the current list type is.
            GameObject.Destroy(m_FriendListContent.GetChild(i).gameObject);
        }
    }
    #endregion
}
