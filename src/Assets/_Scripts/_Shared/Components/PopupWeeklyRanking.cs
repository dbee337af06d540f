/*
 * Popup listing the player's followers ranked by high score. Init starts FetchRankingFriend, which
 * requests the list, waits until UserDataManager is idle and, on success, runs SetupFriendList.
 * That method sorts the proxy's FollowersList and spawns one row per entry. m_IsSetup is set only
 * after the rows exist, and the Hide override ignores close requests until then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// フレンド一覧を表示するポップアップ
/// </summary>
public class PopupWeeklyRanking : UIPopup
{
    const string FRIEND_LIST_PREFAB = "Prefabs/UI/ListPart_Friend";

    [SerializeField]
    Transform m_ContentScrollView;
    [SerializeField]
    GameObject m_NoFriendNotice;
    [SerializeField]
    NumberManager m_NumFriend;

    List<ApiData.RankingFriend> m_RankingFriend;

    bool m_IsSetup;
    FriendModule m_FriendModule;

    //初期化
    public override void Init(Dictionary<string,object> _Data, Action<object> _CallBackOnDone)
    {
        // Init PopUP Template
        base.Init(_Data, _CallBackOnDone);

        m_FriendModule = new FriendModule();

        UIManager.ConnectionWait(true);
        StartCoroutine(FetchRankingFriend());
    }

    IEnumerator FetchRankingFriend()
    {
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFriend();
        // This polls once per second, so a reply can go unnoticed for up to a further second.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(1.0f);
        }
        yield return new WaitForEndOfFrame();
        if (!HTTP.PacketSuccession(packetNumber))
        {
            UIManager.ConnectionWait(false);
            // This calls the base Hide directly because the override below refuses to close while
            // m_IsSetup is still false.
            base.Hide();
            yield break;
        }

        UIManager.ConnectionWait(false);
        SetupFriendList();
    }

    //全フレンドのセットアッププロセス
    void SetupFriendList()
    {
        // フレンドをハイスコア順に並べて順位をつける
        m_RankingFriend = new List<ApiData.RankingFriend>();
        // Ranks follow sort position, so ties still get distinct ranks: scores 500, 300, 300
        // become ranks 1, 2, 3, with equal scores kept in list order.
        foreach (ApiData.FriendSearchResult friend in StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList.OrderByDescending(f => f.high_score))
        {
            m_RankingFriend.Add(new ApiData.RankingFriend
            {
                user_id = friend.user_id,
                name = friend.name,
                rank = m_RankingFriend.Count + 1,
                score = friend.high_score,
                front_chara_id = friend.front_chara_id,
                front_evolution = friend.evolution,
            });
        }

        m_NumFriend.Value = m_RankingFriend.Count;
        m_NoFriendNotice.SetActive(m_RankingFriend.Count == 0);
        for (int i = 0; i < m_RankingFriend.Count; i++)
        {
            GameObject item = ResourceManager.LoadPrefab(FRIEND_LIST_PREFAB);
            item.transform.SetParent(m_ContentScrollView, false);
            item.GetComponent<EventRankListItem>().SetData(new EventRankListItemData(m_RankingFriend[i]), i);
        }
        m_IsSetup = true;
    }

    /// <summary>
    /// フレンドを押したとき
    /// </summary>
    /// <param name="index"></param>
    public void onClickFriend(int index)
    {
    }

    public override void Hide()
    {
        if (m_IsSetup)
        {
            base.Hide();
        }
      
    }
}
