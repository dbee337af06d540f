/*
 * Builds the gacha list screen. The OnStart coroutine fetches the gacha list, and fetches user
 * info if none is held yet and the gacha ticket list, retrying each fetch until it succeeds unless
 * the packet is forced off. CreateListGacha then groups enabled GachaList entries by group id into
 * m_gachaItem, and CreateList clones one ItemGacha per group into the event list or the normal
 * list. SetupButtonTypeAndLists derives each tab button's state from whether its list has children
 * and shows one list. ExecGacha takes a group id under "exec", and ProcGacha requests the draw and
 * moves to the effect scene when it succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ApiData;

/// <summary>
/// ガチャ
/// </summary>
public class Gacha : SceneBase
{	
	#region MY_CODE
	/// <summary>
	/// Tab button settings per list. sprites[2] is shown when the state is Empty and sprites[1]
	/// otherwise, so each array needs at least three entries.
	/// </summary>
	[System.Serializable]
	public class ButtonParam
	{
		/// <summary>
		/// Only Inactive buttons are made clickable, so the selected (Active) tab and empty tabs
		/// cannot be pressed.
		/// </summary>
		public enum State
		{
			Active,		// アクティブ
			Inactive,	// ボタン可
			Empty,		// なし
		}
		public State			state;
		public EffectButton		button;
		public Sprite[]			sprites;
	}

	/// <summary>
	/// The values double as indices into _scrollRects and _buttonTypes, so both arrays must be
	/// ordered Event first, then Normal.
	/// </summary>
	private enum ListType
	{
		Event = 0,
		Normal = 1,
	}

	/// <summary>
	/// Template cloned once per gacha group. It is never shown itself.
	/// </summary>
	[SerializeField]
	private ItemGacha		_itemGachaPrefab;

	[SerializeField]
	private ScrollRect[]	_scrollRects;

	[SerializeField]
	private ButtonParam[]	_buttonTypes;

    /// <summary>
    /// Keyed by group_id as a string. It is rebuilt from scratch by CreateListGacha.
    /// </summary>
    private Dictionary<string, GachaItem> m_gachaItem;

    private Camera m_Camera;

    private static Gacha m_Instance;

    private Vector3 m_Vec3Pos = new Vector3(1000.0f, 0, 0);

    private Vector3 m_Vec3Scale = new Vector3(1, 1, 1);

	private GameObject[]	m_ObjNotice = new GameObject[4];

	/// <summary>
	/// Static, so the last chosen tab survives the scene being reloaded, for example when
	/// GachaResultHandler returns to Scenes.GACHA.
	/// </summary>
	static private ListType _currentListType = ListType.Event;

    /// <summary>
    /// インスタンス
    /// </summary>
    public static Gacha instance { get { return m_Instance; } }

    /// <summary>
    /// シーン破棄時処理
    /// </summary>
    void OnDestroy()
    {
        // Drops the static reference so instance does not point at a destroyed scene.
        m_Instance = null;
    }

    /// <summary>
    /// シーンの開始時処理
    /// </summary>
    void Awake()
    {
        m_Instance = this;
        // Stores the OnStart coroutine in the inherited m_SceneStart field. This class does not
        // start it itself.
        m_SceneStart = OnStart();
    }

	// 画面での初期化処理
	IEnumerator OnStart()
	{
		// BGM
		AudioManager.PlayStream(0, AudioConstants.BGM(BGM.MAIN));

		// 遷移の最大待ち時間
		MaxTrasitionWaitTime = 8.0f;

		// スワイプスクロール
        Lean.Touch.LeanTouch.OnFingerSwipe += this.OnFingerSwipe;

		// GetComponent is called on the result of Find, so a missing object named SceneCamera
		// throws a NullReferenceException here.
		m_Camera = GameObject.Find("SceneCamera").GetComponent<Camera>();

		UIManager.DrawShareMenu(true);

        // ガタ情報を取ってくる
		var packet2 = StaticMonoBehaviour<UserDataManager>.instance.RequestListGacha();

        // Polls the manager's busy flag rather than the packet itself.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy) 
		{
            yield return null;
        }

		// If the list request fails, the scene is marked READY with no lists built and no tab
		// buttons set up.
		if (!HTTP.PacketSuccession(packet2.packetNumber)) 
		{
            UIManager.ConnectionWait(false);
            m_State = SCENE_STATE.READY;
            yield break;
        }

        // ユーザー情報再取得
        if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData == null)
        {
            // サーバ通信
            var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();

            // 情報を取るまで無音ループループ
            while (!packet.isSucceeded)
            {
                while (packet.isBusy) yield return new WaitForSeconds(1.0f);
                // Waits one more frame after the busy loop before judging the result.
                yield return new WaitForEndOfFrame();
                // A forced packet ends the coroutine without setting READY.
                if (packet.isForced) yield break;
                // Any other failure issues a fresh request and loops again.
                if (!packet.isSucceeded) packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
            }
        }
        UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;

        // ガタチケットリストを取ってくる
        HTTPPacket packet3 = StaticMonoBehaviour<UserDataManager>.instance.FetchGashaTicketList();
        // Uses the same retry pattern as the user-info fetch.
        while (!packet3.isSucceeded)
        {
            while (packet3.isBusy)
            {
                yield return new WaitForSeconds(1.0f);
            }
            yield return new WaitForEndOfFrame();
            if (packet3.isForced)
            {
                yield break;
            }
            if (!packet3.isSucceeded)
            {
                packet3 = StaticMonoBehaviour<UserDataManager>.instance.FetchGashaTicketList();
            }
        }
        List<GashaTicketList> ticketList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserGashaTicketList;

        // footer情報を初期化
        UIManager.GetFooterShortcut();

		// ガタ一覧表示する
        yield return StartCoroutine(CreateListGacha());
        // Must run after CreateListGacha, because it reads the m_gachaItem dictionary that
        // CreateListGacha fills.
        yield return StartCoroutine(CreateList());

        // スクロールリストの準備をして画面に出す
        SetupButtonTypeAndLists(_currentListType);

		m_State = SCENE_STATE.READY;
	}

    /// <summary>
    /// スクロールリストの準備
    /// </summary>
	private void SetupButtonTypeAndLists(ListType listType)
	{
		// Indexes _buttonTypes with the _scrollRects index, so _buttonTypes must be at least as
		// long. The child counts are accurate because ClearScrollRect detaches old children at
		// once.
		for (int i = 0; i < _scrollRects.Length; ++i)
		{
			var buttonParam = _buttonTypes[i];
			var list        = _scrollRects[i].content;
			buttonParam.state = (list.childCount > 0) ? ButtonParam.State.Inactive : ButtonParam.State.Empty;
		}

		// Falls back to Normal when the requested list is empty. For example, with no event
		// groups, Event becomes Empty and Normal is shown instead. If Normal is also empty, it is
		// still marked Active.
		if (_buttonTypes[(int)listType].state == ButtonParam.State.Empty)
		{
			listType = ListType.Normal;
		}

		_buttonTypes[(int)listType].state = ButtonParam.State.Active;

		for (int i = 0; i < _buttonTypes.Length; ++i)
		{
			var buttonParam  = _buttonTypes[i];
			var effectButton = buttonParam.button;

			// The Active tab gets sprites[1] but is left disabled by the next line.
			effectButton.SetSprite((buttonParam.state == ButtonParam.State.Empty) ? buttonParam.sprites[2] : buttonParam.sprites[1]);
			effectButton.SetButtonActive((buttonParam.state == ButtonParam.State.Inactive) ? true : false);
		}

		ChangeList(listType);
	}

    /// <summary>
    /// リストを変える
    /// </summary>
	private void ChangeList(ListType listType)
	{
		// Stored in the static field so a later visit opens the same tab.
		_currentListType = listType;
		for (int i = 0; i < _scrollRects.Length; ++i)
		{
			_scrollRects[i].gameObject.SetActive(i == (int)_currentListType);
		}
	}
		
    /// <summary>
    /// ガタ一覧の表示する
    /// </summary>
    IEnumerator CreateList()
	{
		// ガチャプレハブを非表示にしてスクロールリストの外に出す
        _itemGachaPrefab.gameObject.SetActive(false);
        // A prefab asset has no scene and so a null scene name; only a scene instance is moved.
        if (_itemGachaPrefab.gameObject.scene.name!=null)
		{
            // Moves the template beside the scroll rect, outside its content, so ClearScrollRect
            // does not destroy it.
            _itemGachaPrefab.transform.SetParent(_scrollRects[0].transform.parent, false);
        }

		// リスト種別の数だけスクロールリストをクリアする
		for (int i = 0; i < System.Enum.GetValues(typeof(ListType)).Length; ++i)
        {
			ClearScrollRect(_scrollRects[i]);
        }

        foreach (KeyValuePair<string, GachaItem> itemPair in m_gachaItem)
        {
            GachaItem gachaItem = itemPair.Value;

            // A group goes to the event list if any member has event_id of 100 or more. For
            // example, members with event_id values 0 and 120 send the whole group to Event.
            GachaList firstItem = gachaItem.m_Member.FirstOrDefault(x => x.event_id >= 100);

            ScrollRect scrollRect = (firstItem == null) ? _scrollRects[(int)ListType.Normal] : _scrollRects[(int)ListType.Event];

            var content = scrollRect.content;
			var itemGacha = Instantiate(_itemGachaPrefab, content);
			itemGacha.gameObject.SetActive(true);
            // m_Member always has at least one entry, because CreateListGacha creates each group
            // with its first member.
            itemGacha.name = gachaItem.m_Member[0].group_id.ToString();

            // Yielding Setup's return value before the next clone keeps item creation sequential.
            yield return itemGacha.Setup(gachaItem);
		}
	}

    /// <summary>
    /// スクロールリスト配下作成したガタを削除する
    /// </summary>
	private void ClearScrollRect(ScrollRect scrollRect)
	{
		var list = scrollRect.content;
		for (var i = list.childCount - 1; i >= 0; --i)
		{
			// Destroy is deferred to the end of the frame.
			Destroy(list.GetChild(i).gameObject);
		}
		// Empties childCount immediately, which SetupButtonTypeAndLists relies on.
		list.DetachChildren();
	}

    /// <summary>
    /// ガチャリスト作成
    /// </summary>
    IEnumerator CreateListGacha()
    {
        m_gachaItem = new Dictionary<string, GachaItem>();

		foreach (GachaList gachaList in StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGacha)
        {
            // Only entries with enabled equal to 1 are listed.
            if (gachaList.enabled == 1)
            {
                GachaItem list;

                // Entries that share a group_id merge into one GachaItem. For example, ids 10 and
                // 11 in group 5 give one item with two members.
                if (m_gachaItem.ContainsKey(gachaList.group_id.ToString()))
                {
                    list = m_gachaItem[gachaList.group_id.ToString()];
                    list.m_Member.Add(gachaList);
                    m_gachaItem[gachaList.group_id.ToString()] = list;

                    Debug.Log("***** gacha " + gachaList.group_id + " / " + gachaList.id + " step : " + gachaList.step);
                    // m_Step takes the first positive step in a group. For example, steps arriving
                    // as 0, 2 and 3 give 2.
                    if ((m_gachaItem[gachaList.group_id.ToString()].m_Step <= 0) && (gachaList.step > 0))
                    {
                        Debug.Log("!!step set!!");
                        m_gachaItem[gachaList.group_id.ToString()].m_Step = gachaList.step;
                    }
                }
                else
                {
                    list = new GachaItem();
                    list.m_GachaGroupId = gachaList.group_id;
                    // The banner version comes from the group's first enabled entry only.
                    list.m_BannerVersion = gachaList.pickup;
                    list.m_Member.Add(gachaList);
                    list.m_Step = gachaList.step;

                    Debug.Log("***** gacha " + gachaList.group_id + " / " + gachaList.id + " step : " + gachaList.step);
                    m_gachaItem.Add(gachaList.group_id.ToString(), list);
                }
            }
		}
		// Nothing is yielded, so the whole build finishes in the frame it starts.
		yield break;
	}
	#endregion

	private void OnFingerSwipe(Lean.Touch.LeanFinger finger)
    {
	}
	
	#region PUBLIC_METHOD
	// バックボタンを押したときの処理
	public void OnBtnBack()
	{
        // Clears the connection-wait display before leaving for the main scene.
        UIManager.ConnectionWait(false);
		SceneDirector.instance.NextScene(Scenes.MAIN);
	}

    #region EVENT
    /// <summary>
    /// イベントボタンを押した
    /// </summary>
    public void OnButtonClickEvent()
	{
		// The request may still fall back to Normal if the event list is empty.
		SetupButtonTypeAndLists(ListType.Event);
	}
    #endregion
    #region NORMAL

    /// <summary>
    /// 通常ボタンを押した
    /// </summary>
	public void OnButtonClickNormal()
	{
        SetupButtonTypeAndLists(ListType.Normal);
	} 
    #endregion
    #region EXECGACHA

    /// <summary>
    /// ガチャ実行
    /// </summary>
	public void ExecGacha(Dictionary<string, object> data)
	{
		Debug.Log("-------------------------------------------------- Gacha.ExecGacha(Dictionary<string, object> data)");

		// Calls without an "exec" key are ignored. The value is converted to a string and used as
		// the group id.
		if (data.ContainsKey("exec"))
		{
			string execGroupId=System.Convert.ToString(data["exec"]);
			StartCoroutine(this.ProcGacha(execGroupId));
		}
	}

    /// <summary>
    /// ガチャ実行処理
    /// </summary>
    IEnumerator ProcGacha(string id_gacha)
    {
        Debug.Log("-------------------------------------------------- Gacha.ProcGacha(id_gacha : " + id_gacha + ")");

        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestExecGacha(id_gacha);

        // Polls the manager's busy flag once per second. The packet number is checked only
        // afterwards.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(1.0f);
        }
        yield return new WaitForEndOfFrame();

        // On failure the coroutine stops and the list screen stays as it is.
        if (!HTTP.PacketSuccession(packetNumber))
        {
            yield break;
        }

        // Moves to the draw effect scene only after the exec request succeeds.
        SceneDirector.instance.NextScene(Scenes.GACHA_EFFECT, null, UIManager.TransitionType.Default);
    } 
    #endregion
	#endregion
}
