/*
 * Friend screen with two panels: accounts the user follows, and followers. Awake hands OnStart to
 * the scene base. OnStart sets up both endless lists, fetches the following list, fetches the
 * first page of followers, and then marks the scene ready. Every server call sends a request
 * through UserDataManager, polls IsBusy, and checks HTTP.PacketSuccession before reading the
 * result from UserDataManager.Proxy. The follower list pages in as it is scrolled to its end. Item
 * taps, heart sends, searches and the exclusion toggle all finish by refetching through the same
 * coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ApiData;

public class Friend : SceneBase {

    [Header("Follow")]
    [SerializeField]
    EffectButton _buttonFollowing;     // フォローボタン
    [SerializeField]
    RectTransform _panelFollowing;     // フォローパネル
    [SerializeField]
    FriendEndlessList _followingEndlessList;    // 表示用List
    [SerializeField]
    Text _textCountFollowing;           // フォロー数
    [SerializeField]
    Text _textNoneFollowing;            // 画面にれコードが無い場合,表示されるレイヤー
    [SerializeField]
    EffectButton _buttonSendHeartAll;    // スタミナ送るボタン（フォロー画面の

    [SerializeField]
    EffectButton _buttonFollower;       // フォロワボタン
    [SerializeField]
    RectTransform _panelFollower;       // フォロワパネル

    [Header("Follower")]
    [SerializeField]
    EffectButton _followExclusionButton;    // フレンド解除ダイアログボタン

    [SerializeField]
    FriendEndlessList _followerEndlessList; // 表示用List
    [SerializeField]
    Text _textCountFollower;                // フォロワー数
    [SerializeField]
    Text _textNoneFollower;                 // 画面にれコードが無い場合,表示されるレイヤー


    /// <summary>
    /// Created in Awake and used by OnClickItem to open a followed user's detail view.
    /// </summary>
    FriendModule m_FriendModule;


    /// <summary>
    /// OnStart ends with SetPanel(_panelType), so a restart through ToogleFollowExclusion shows
    /// whichever panel was current.
    /// </summary>
    PanelType _panelType = PanelType.Follower;      // 初期パネル
    /// <summary>
    /// Sent to RequestListFriend as 1 when true and 0 when false, which changes the follower list
    /// the server returns.
    /// </summary>
    bool _isFollwExclusion;     // フレンド解除モードかどうか


    /// <summary>
    /// Page size used for the first follower request and for each later page fetched by
    /// OnOverListEnd.
    /// </summary>
    readonly int onceGetCount = 10;     // 最初の時、１回リクエスト件数


    private enum PanelType
    {
        Following,
        Follower,

    }

    void Awake()
    {
        _textNoneFollowing.gameObject.SetActive(false);
        _textNoneFollower.gameObject.SetActive(false);
        m_FriendModule = new FriendModule();
        // Only stores the coroutine in m_SceneStart. Starting it is left to whoever reads that
        // field.
        m_SceneStart = OnStart();
        _buttonSendHeartAll.SetButtonActive(false);
    }

    IEnumerator OnStart()
    {
        UIManager.UpdateHeaderMenu();
        UIManager.DrawShareMenu(true, true, true);
        // Short delay after the header and share menu are drawn, before the lists are set up.
        yield return new WaitForSeconds(0.1f);

        InitFollowEndlessList();       // 初期化
        InitFollowerEndlessList();     // 初期化

        // The two fetches run one after the other, because both poll the same
        // UserDataManager.IsBusy flag. The scene only turns READY once both have finished,
        // including when either fails.
        yield return StartCoroutine(FetchFollowingFriend());    // サーバーから取得
        yield return StartCoroutine(GetDataFromFollower(0, onceGetCount, null));

        m_State = SCENE_STATE.READY;
        SetPanel(_panelType);
    }


    // 画面変更（フォロー/フレンド
    void SetPanel(PanelType panelType)
    {
        _panelType = panelType;
        switch (panelType)
        {
            case PanelType.Following:
                _buttonFollowing.SetButtonActive(false);
                _buttonFollower.SetButtonActive(true);
                _panelFollowing.gameObject.SetActive(true);
                _panelFollower.gameObject.SetActive(false);
                break;
            case PanelType.Follower:
                _buttonFollowing.SetButtonActive(true);
                _buttonFollower.SetButtonActive(false);
                _panelFollowing.gameObject.SetActive(false);
                _panelFollower.gameObject.SetActive(true);
                break;
        }
    }


    // サーバーからFollowing　List取得
    IEnumerator FetchFollowingFriend(Action onFetchEnd = null)
    {
        // No offset or limit is passed here. The whole following list is read from
        // Proxy.FollowersList and replaces the panel's contents.
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFriend();

        UIManager.ConnectionWait(true);
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForEndOfFrame();

        // On failure the wait indicator is hidden and onFetchEnd is not called, so callers'
        // follow-up steps are skipped.
        if (!HTTP.PacketSuccession(packetNumber))
        {
            UIManager.ConnectionWait(false);
            yield break;
        }

        var serverData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList;
        var newDatas = ToFriendListItemData(serverData);

        _followingEndlessList.ClearAll();
        if (newDatas.Count > 0)
        {
            _followingEndlessList.AddDatas(newDatas);
        }

        _textNoneFollowing.gameObject.SetActive(_followingEndlessList.DataCount == 0);
        // Shows the fetched count over a fixed 20, e.g. "7/20".
        _textCountFollowing.text = newDatas.Count.ToString() + "/20";
        _buttonSendHeartAll.SetButtonActive(IsHeartSendable(serverData));

        UIManager.ConnectionWait(false);
        if (onFetchEnd != null)
        {
            onFetchEnd();
        }
    }

    /// <summary>
    /// Returns true as soon as any entry that is not the current user, matched by crypted_user_id,
    /// has is_heart set. Null or empty input gives false. Example: entries [self with is_heart, A
    /// without] give false, because the user's own entry is ignored.
    /// </summary>
    public bool IsHeartSendable(List<FriendSearchResult> datas)
    {
        bool isSendable = false;
        if (datas == null || datas.Count == 0)
        {
            return isSendable;
        }

        foreach (var data in datas)
        {
            if (!StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id.Equals(data.crypted_user_id))
            {
                if (data.is_heart)
                {
                    isSendable = true;
                    break;
                }
            }
        }
        return isSendable;
    }

    // アクセスサーバーからインターフェースListに取得
    IEnumerator GetDataFromFollower(int offset, int limit, NoParameterDel onServerCallback)
    {
        Debug.Log(string.Format("Follower And Friend  List -> GetDataFromServer() offset :{0} ,limit :{1} \n", offset, limit));
        int packetNumber = 0;
        packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFriend(offset, limit, _isFollwExclusion ? 1 : 0);

        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForEndOfFrame();

        if (!HTTP.PacketSuccession(packetNumber))
        {
            Debug.LogError(string.Format("Follower And Friend  List -> Get error ......"));
            yield break;
        }

        var serverData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FriendSearchResult;
        var newDatas = ToFriendListItemData(serverData);
        Debug.Log(string.Format("Follower  List -> Get '{0}' datas  from server \n", newDatas.Count));

        // Shows the server's followerCount over a fixed 80, not the number loaded so far.
        _textCountFollower.text = StaticMonoBehaviour<UserDataManager>.instance.followerCount.ToString() + "/80";
        if (newDatas.Count > 0)
        {
            _followerEndlessList.AddDatas(newDatas);
        }
        _textNoneFollower.gameObject.SetActive(_followerEndlessList.DataCount == 0);

        // Paging stops once offset plus this page covers followerCount. Example: offset 10, 7 new,
        // followerCount 17 gives 17 >= 17, so IsAlreadyGetAllData is set. An empty page only stops
        // paging if offset already reaches the count.
        int totalCount = offset + newDatas.Count;
        if (totalCount >= StaticMonoBehaviour<UserDataManager>.instance.followerCount)
        {
            _followerEndlessList.IsAlreadyGetAllData = true;
        }

        if (onServerCallback != null)
        {
            onServerCallback();
        }
    }


    // UserDataクラスデーター　→　ユーザーインスタンスに変換
    List<FriendListItemData> ToFriendListItemData(List<FriendSearchResult> list)
    {
        // A null server list yields an empty list, so callers can read Count without a null check.
        List<FriendListItemData> newDatas = new List<FriendListItemData>();
        if (list != null)
        {
            foreach (var data in list)
            {
                newDatas.Add(new FriendListItemData(data));
            }
        }
        return newDatas;
    }


    // 表示用List 初期化
    void InitFollowEndlessList()
    {
        // Both lists share OnOverListEnd and OnClickHeart. The first flag of OnClickItem tells
        // which panel the tap came from.
        _followingEndlessList.Init(new List<FriendListItemData>(),
                       (item) => { OnClickItem(true, item); },
                        OnClickHeart);
        // Reaching the end of the following list also calls OnOverListEnd, but that handler only
        // pages the follower list.
        _followingEndlessList.OnOverListEnd = OnOverListEnd;
    }

    // 表示用List 初期化
    void InitFollowerEndlessList()
    {
        _followerEndlessList.Init(new List<FriendListItemData>(),
                       (item) => { OnClickItem(false, item); },
                        OnClickHeart);
        _followerEndlessList.OnOverListEnd = OnOverListEnd;
    }


    /// <summary>
    /// アイテムをクリック
    /// </summary>
    /// <param name="isFollow"></param>
    /// <param name="item"></param>
    void OnClickItem(bool isFollow, FriendListItem item)
    {
        // Taps on rows without data, or without a FriendSearchResult, are ignored.
        if (item.Data == null)
        {
            return;
        }
        var searchedData = ((FriendListItemData)item.Data).FriendSearchResult;
        if (searchedData == null)
        {
            return;
        }

        if (isFollow)
        {
            // When the detail view reports back, the following list is refetched. The tapped user
            // is then removed from the following list by crypted_user_id, but only if that refetch
            // succeeded.
            m_FriendModule.ShowFriendDetail(searchedData, () =>
            {
                StartCoroutine(FetchFollowingFriend(() =>
                {
                    _followingEndlessList.Remove(searchedData.crypted_user_id, _isFollwExclusion);
                }));
            });
        }
        else
        {
            // フェロワのボタンを押すと、フレンド申請できるので、フレンドの場合は反応しない
            if (!searchedData.following)
            {
                var dicTemp = new Dictionary<string, object>();
                dicTemp["info_user_searched"] = searchedData;
                UIManager.ShowPopup(
                    "PopupFriendSearch_Confirmation",
                    dicTemp,
                    (object x) =>
                    {
                        // A confirmed request refetches the following list and then, through
                        // ClearAllAndGetAgain, rebuilds the follower list from its first page.
                        if ((bool)((Dictionary<string, object>)x)["confirm"])
                        {
                            StartCoroutine(FetchFollowingFriend(ClearAllAndGetAgain));
                        }
                    });
            }
        }
    }

    /// <summary>
    /// ハート送信ボタンを押す
    /// </summary>
    /// <param name="item">UI上が保持されているDatas を指定</param>
    private void OnClickHeart(FriendListItem item)
    {
        // Sends only when the row still has is_heart. On success the row is updated in place and
        // the following list is refetched, which also refreshes the send-all button.
        var data = (item.Data as FriendListItemData).FriendSearchResult;
        if (data.is_heart)
        {
            StartCoroutine(SendHeartToFriend(data.user_id, () =>
            {
                Debug.LogError("send heart -> use id : " + data.crypted_user_id);
                data.is_heart = false;
                item.UpdateUI(item.Data as FriendListItemData);
                StartCoroutine(FetchFollowingFriend());
            }));
        }
    }

    /// <summary>
    /// 端まで表示されたら、新しいデータをサーバーから取得処理
    /// </summary>
    private void OnOverListEnd()
    {
        // もうこれ以上サーバから取る必要がない場合は何もしない
        if (_followerEndlessList.IsAlreadyGetAllData)
        {
            return;
        }

        // 読み込み中では無くて、何回も呼ばれないように、今のqueueInfoのIndexではなくて、最後まで取得した量と一致が条件
        if (!_followerEndlessList.IsInLoading)
        {
            // サーバーから続きのフォロワーリストを取得する
            int offset = _followerEndlessList.DataCount;
            int limit = onceGetCount;
            _followerEndlessList.SetLoadingAni(true);
            StartCoroutine(GetDataFromFollower(offset, limit,
                () =>
                {
                    _followerEndlessList.SetLoadingAni(false);
                }
                ));
        }
    }

    /// <summary>
    /// Builds count synthetic FriendSearchResult entries. Their ids and levels continue from the
    /// follower list's current DataCount, and the other fields are random.
    /// </summary>
    List<FriendSearchResult> GetTestDatas(int count)
    {
        var datas = new List<FriendSearchResult>();
        for (int i = 0; i < count; i++)
        {
            datas.Add(new FriendSearchResult()
            {
                user_id = _followerEndlessList.DataCount + i,
                crypted_user_id = (_followerEndlessList.DataCount + i).ToString(),
                name = i.ToString() + "_use name @#",
                login_date = UnityEngine.Random.Range(0, 99) + "分前",
                level = _followerEndlessList.DataCount + i,
                front_chara_level = UnityEngine.Random.Range(0, 99),
                high_score = UnityEngine.Random.Range(2340, 23423499),
                follower = UnityEngine.Random.Range(0, 10) < 5,
                following = UnityEngine.Random.Range(0, 10) < 5,
                is_heart = UnityEngine.Random.Range(0, 10) < 5
            });
        }
        return datas;
    }

    /// <summary>
    /// Looks up data by crypted_user_id in the cached FollowersList. A missing cache counts as not
    /// a friend.
    /// </summary>
    bool IsFriend(FriendSearchResult data)
    {
        List<ApiData.FriendSearchResult> friendList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList;
        if(friendList == null)
        {
            return false;
        }
        foreach(var friend in friendList)
        {
            if (friend.crypted_user_id == data.crypted_user_id)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Resets the all-data flag so paging works again, then reloads the follower list from offset
    /// 0.
    /// </summary>
    void ClearAllAndGetAgain()
    {
        _followerEndlessList.ClearAll();
        _followerEndlessList.IsAlreadyGetAllData = false;
        StartCoroutine(GetDataFromFollower(0, onceGetCount, null));
    }


    // フォローボタン
    public void OnButtonClickFollowing()
    {
        ChangePanel(PanelType.Following);
    }

    // フレンドボタン
    public void OnButtonClickFollower()
    {
        ChangePanel(PanelType.Follower);
    }

    void ChangePanel(PanelType panelType)
    {
        // Re-selecting the shown panel does nothing.
        if (panelType == _panelType)
        {
            return;
        }
        SetPanel(panelType);
    }

    // フレンド解除ダイアログボタン
    public void ToogleFollowExclusion()
    {
        // The flag is flipped before restarting so the restarted fetches send the new exclusion
        // value. Starting OnStart by name re-runs Init on both lists with empty lists and fetches
        // everything again.
        _followerEndlessList.IsAlreadyGetAllData = false;
        _isFollwExclusion = !_isFollwExclusion;
        _followExclusionButton.ChangeSprite();
        StartCoroutine("OnStart");
    }


    // 検索画面を開ける
    public void OnFriendSearch()
    {
        UIManager.OnButtonSearchFriend((object para) =>
        {
            if (para == null)
            {
                return;
            }
            var dic = para as Dictionary<string, object>;
            // Lists are reloaded only when the search result contains an "AddNewFriend" key.
            // Cancelling, or returning null, changes nothing.
            if (dic.ContainsKey("AddNewFriend"))
            {
                StartCoroutine(FetchFollowingFriend(ClearAllAndGetAgain));
            }
        });
    }

    /// <summary>
    /// 友達ポイントプレゼント(全員)：ボタン処理
    /// </summary>
    public void OnSendHeartToAllFriends(int frinedId = -1)
    {
        _followingEndlessList.SetAllItemIsHeart(false);
        StartCoroutine(SendHeartToFriend(frinedId));
    }

    // フレンドのユーザーにスタミナを送る。フレンド全員も可能
    IEnumerator SendHeartToFriend(int frinedId, Action onFinish = null)
    {
        // The polling interval here is 1 second, unlike the 0.3 seconds used by the list fetches.
        // On failure there is no popup and onFinish is not called.
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestSendHeart(frinedId);
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForEndOfFrame();

        if (!HTTP.PacketSuccession(packetNumber))
        {
            yield break;
        }

        string title = "スタミナプレゼント";
        string message = "フレンド全員に\nスタミナを送りました";
        // Any id of 0 or more is treated as a single recipient and gets the shorter message.
        if (frinedId > -1)
        {
            message = "スタミナを送りました";
        }

        Helper.ShowPopupCommon(title, message, () =>
        {
            // The send-all button is disabled once the popup completes. It runs before onFinish,
            // whose refetch may enable it again.
            _buttonSendHeartAll.SetButtonActive(false);
            if (onFinish != null)
            {
                onFinish();
            }
        });
    }

    public void OnButtonClickBack()
    {
        // Hides the connection wait first, in case a fetch left it shown, then goes back to the
        // main scene.
        UIManager.ConnectionWait(false);
        SceneDirector.instance.NextScene(Scenes.MAIN, null, UIManager.TransitionType.Default);
    }
}
