/*
 * Prepares the screen shown before a puzzle stage starts: the stage card, one deck's members with
 * their totals, and the skip-ticket button. Init stores the two callbacks and the stage data, then
 * SetData starts OpSetData. OpSetData destroys the previous icons and members, fetches party and
 * character data until the fetches succeed, and builds one icon and one member row per party slot.
 * The left and right buttons, and closing the member-change list, change or keep deckIndex and
 * rebuild. OnOK and a confirmed ticket both write m_Data["useTicket"] before invoking
 * onChangeScene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ApiData;
using System.Linq;

public class PopupPuzzleStart : UIPopup
{
    /// <summary>
    /// Both delegates come from the Init data and may be absent, so every call site checks them for
    /// null.
    /// </summary>
    NoParameterDel onChangeScene;
    NoParameterDel onClickClose;

	#region member

	[SerializeField] EffectButton btnOk;
	[SerializeField] EffectButton btnNO;

	[SerializeField] EffectButton _buttonTicket;
	[SerializeField] Text _textTicketCount;

	[SerializeField] ScrollRect _scrollRectIcons;
	[SerializeField] ItemDeckIcon _itemIconPrefab;
	[SerializeField] RectTransform _transMembers;
	[SerializeField] ItemDeckMember _itemMemberPrefab;

	[SerializeField] RectTransform _transItemStage;
	[SerializeField] ItemStage _itemStagePrefab;
	[SerializeField] Text _textTotalHp;
	[SerializeField] Text _textTotalRec;
	[SerializeField] Text _textDeckIndex;


	StageListItemData _stageListItemData;
	ItemStage _itemStage;

	List<DeckCharaFrame> deckCharas = new List<DeckCharaFrame>();


	/// <summary>
	/// These hold the objects created by the last OpSetData run, so the next run can destroy them
	/// before it rebuilds.
	/// </summary>
	List<ItemDeckMember> memberList = new List<ItemDeckMember>();
	List<ItemDeckIcon> deckIconList = new List<ItemDeckIcon>();

	/// <summary>
	/// Position in UserPartyCharas of the deck being shown; set by FirstViewDeckIndex and by the
	/// left and right buttons.
	/// </summary>
	int deckIndex;

	private ApiData.UserCharacterSet userSet;
	/// <summary>
	/// Lets FirstViewDeckIndex derive the deck from LastDeckId only on the first build; later
	/// rebuilds keep the current deckIndex.
	/// </summary>
	private bool isFirstSelect = true;

	#endregion

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
		base.Init( _Data, _CallBackOnDone );

        onClickClose = Helper.GetFromDic<NoParameterDel>(_Data, "onClickClose");
        onChangeScene = Helper.GetFromDic<NoParameterDel>(_Data, "onChangeScene");
		_stageListItemData = Helper.GetFromDic<StageListItemData>( _Data, "stageListItemData" );

        SetData();
    }

	//閉じる時
    public void OnClose()
    {
        Hide();

        if (onClickClose != null)
        {
            onClickClose();
        }
    }

	//OK
    public void OnOK()
    {
        btnOk.enabled = false;
		// Records a normal start; OnUseTicket sets the same key to true instead.
		m_Data["useTicket"] = false;

		if (onChangeScene != null)
        {
            onChangeScene();
        }
    }

	/// <summary>
	/// 消し玉ボタン.
	/// </summary>
	public void OnUseTicket()
	{
		// The button is held in a local variable so the popup callbacks can re-enable it. Every
		// path re-enables it after the confirmation popup closes, except a confirmed ticket use,
		// which moves on to the scene change.
		EffectButton button = _buttonTicket;
		button.SetButtonActive( false );

		ApiData.Stage stage = _stageListItemData.stage;
		ApiData.StageMission stageMission = _stageListItemData.stageMission;

		var param = new Dictionary<string, object>();
		var message = new System.Text.StringBuilder();

		// The ticket is offered only when clear_missoin_id has exactly three entries and skips
		// remain. Example: max_skip_count 3 and skip_count 3 give 0 remaining, so a type 1 notice
		// is shown instead.
		if( stageMission.clear_missoin_id.Count == 3 )
		{
			int remainingCount = stage.max_skip_count - stage.skip_count;
			if( remainingCount > 0 )
			{
				param[ "type" ] = 0;
				param[ "message" ] = "クエストスキップチケットを使用しますか？";
				param[ "skip_count" ] = stage.skip_count;
				param[ "max_skip_count" ] = stage.max_skip_count;
				UIManager.ShowPopup( "PopupSkipTicket", param, ( data ) =>
				{
					// The callback data must be a dictionary whose "confirm" entry is a bool.
					if( ( bool )( ( IDictionary )data )[ "confirm" ] )
					{
						m_Data[ "useTicket" ] = true;
						if( onChangeScene != null)
						{
							onChangeScene();
						}
					}
					else
					{
						button.SetButtonActive( true );
					}
				} );
			}
			else
			{
				param[ "type" ] = 1;
				param[ "message" ] = "残りの使用回数が0のためこのステージでは使用できません";
				param[ "skip_count" ] = stage.skip_count;
				param[ "max_skip_count" ] = stage.max_skip_count;
				UIManager.ShowPopup( "PopupSkipTicket", param, ( data ) => 
				{
					button.SetButtonActive( true );
				} );
			}
		}
		else
		{
			param[ "type" ] = 1;
			param[ "message" ] = "クエストミッションをすべてクリアするとスキップチケットが使用できます";
			param[ "skip_count" ] = stage.skip_count;
			param[ "max_skip_count" ] = stage.max_skip_count;
			UIManager.ShowPopup( "PopupSkipTicket", param, ( data ) => 
			{
				button.SetButtonActive( true );
			} );
		}
	}

	/// <summary>
	/// データセット.
	/// </summary>
	void SetData()
    {
        // Runs as a coroutine because OpSetData yields while it waits for network fetches.
        StartCoroutine(OpSetData());
    }

    IEnumerator OpSetData()
    {
        // 前回のアイコンと編成を削除する
        memberList.ForEach(e => { Destroy(e.gameObject); });
        deckIconList.ForEach(e => { Destroy(e.gameObject); });
        memberList.Clear();
        deckIconList.Clear();

        #region アイテム

        // The template is centred, reset and hidden before it is copied. The copy therefore starts
        // centred in _transItemStage and stays inactive until its buttons are disabled.
        Vector2 anchorMin = _itemStagePrefab.rectTransform.anchorMin;
        Vector2 anchorMax = _itemStagePrefab.rectTransform.anchorMax;
        anchorMin.x = 0.5f;
        anchorMin.y = 0.5f;
        anchorMax.x = 0.5f;
        anchorMax.y = 0.5f;
        _itemStagePrefab.rectTransform.anchorMin = anchorMin;
        _itemStagePrefab.rectTransform.anchorMax = anchorMax;
        _itemStagePrefab.rectTransform.localPosition = Vector3.zero;
        _itemStagePrefab.rectTransform.localScale = Vector3.one;
        _itemStagePrefab.gameObject.SetActive(false);
        if (_itemStage != null) Destroy(_itemStage.gameObject);
        var itemStage = Instantiate(_itemStagePrefab, _transItemStage);
        _itemStage = itemStage;
        // Buttons on the stage card are disabled, so here it only displays the stage.
        UIManager.SetEnableButtons(itemStage.gameObject, false);
        itemStage.gameObject.SetActive(true);
        itemStage.Setup(_stageListItemData, false);

        #endregion


        #region アイコンと編成のPrefab化

        var content = _scrollRectIcons.content;

        // The templates are moved out of the containers that get filled and are deactivated. This
        // keeps them from appearing as generated children.
        _itemIconPrefab.transform.SetParent(content.parent, false);
        _itemIconPrefab.gameObject.SetActive(false);
        _itemMemberPrefab.transform.SetParent(_transMembers.parent, false);
        _itemMemberPrefab.gameObject.SetActive(false);

        #endregion

        #region データ取得

        int totalHp = 0, totalRec = 0;

        // The request is repeated until one succeeds, checking isBusy once a second; there is no
        // limit on attempts.
        if (UserDataManager.instance.Proxy.UserPartyCharas == null)
        {
            while (true)
            {
                HTTPPacket packet = UserDataManager.instance.FetchUserCharacterSet();

                while (packet.isBusy)
                {
                    yield return new WaitForSeconds(1f);
                }

                if (packet.isSucceeded)
                {
                    break;
                }
            }
        }

		// Must run after the party list is loaded, because it indexes UserPartyCharas.
		FirstViewDeckIndex();
		var userParty = UserDataManager.instance.Proxy.UserPartyCharas[deckIndex];

        var userCharacters = UserDataManager.instance.Proxy.UserCharacters;

        if (userCharacters == null)
        {
            while (true)
            {
                HTTPPacket packet = UserDataManager.instance.FetchUserCharacters();

                while (packet.isBusy)
                {
                    yield return new WaitForSeconds(1f);
                }

                if (packet.isSucceeded)
                {
                    break;
                }
            }
        }
        // Re-read because the local variable still holds the null captured before the fetch.
        userCharacters = UserDataManager.instance.Proxy.UserCharacters;

        if (ApiDataManager.instance.GetApiData(ApiDataEnum.CHARACTER_PIECE) == null)
        {
            yield return StartCoroutine(UserDataManager.instance.RequestCharacterPieceAll());
        }
        // isNoWaitingChara means every owned character is already in this deck, so none is free to
        // swap in. Example: with three owned characters and chara_id [5,8,0,2], three non-zero ids
        // give true. isLastMember means exactly one slot is filled.
        bool isNoWaitingChara = userParty.chara_id.Where(e => e != 0).Count() >= UserDataManager.instance.Proxy.UserCharacters.Count();
        bool isLastMember = userParty.chara_id.Where(e => e != 0).Count() == 1;

		for ( int i = 0; i < userParty.chara_id.Count; i++ )
		{
			int characterId = userParty.chara_id[ i ];
        
			// A slot id of 0, or an id the user does not own, gives null and produces an empty
			// slot.
			UserCharacter uc = UserDataManager.instance.Proxy.UserCharacters.FirstOrDefault( x => x.master_id == characterId );

			bool isRegistered = ( uc != null );

			// Icon
			var itemIcon = Instantiate( _itemIconPrefab, content );
			deckIconList.Add( itemIcon );
			if( isRegistered )
			{
				itemIcon.Setup( characterId );
				itemIcon.onClick = OnIconClick;
			}
			else
			{
				itemIcon.SetNoMember();
			}
			itemIcon.gameObject.SetActive( true );

			// Member
			var itemMember = Instantiate( _itemMemberPrefab, _transMembers );
			memberList.Add( itemMember );
			if( isRegistered )
			{
				itemMember.Setup( uc );
				itemMember.itemIcon.onClick = OnIconClick;
			}
			else
			{
				itemMember.SetupNoMember();
			}

			//入れ替え確認
			if(isRegistered)
			{
				// A filled slot opens the change list, unless no spare character exists and it is
				// the only member; then a message says the deck needs at least one character. An
				// empty slot shows a no-candidates message when no spare character exists.
				if(isNoWaitingChara)
				{
					if(isLastMember)
					{
						//最後の一人
						itemMember.onChangeMember = (e) =>
						{
							PopupBasicText.MakeCallBack("デッキには最低１人以上キャラクターが必要です")();

						};
					}
					else
					{
						itemMember.onChangeMember = OnChangeMember;
					}
				}
				else
				{
					itemMember.onChangeMember = OnChangeMember;
				}
			}
			else
			{
				if(isNoWaitingChara)
				{
					itemMember.onChangeMember = (e) =>
					{
						PopupBasicText.MakeCallBack("入れ替え可能なキャラクターがいません")();
					};
				}
				else
				{
					itemMember.onChangeMember = OnChangeMember;
				}
			}

			// OnChangeMember reads this to tell the change list which slot to replace.
			itemMember.MenberIndex = i;
			itemMember.gameObject.SetActive( true );

			if( isRegistered )
			{
				totalHp += uc.hp;
				totalRec += uc.recovery;
			}
		}

        _textTotalHp.text = "合計HP:" + totalHp;
        _textTotalRec.text = "合計回復力:" + totalRec;
		// Shown as one-based, e.g. deckIndex 0 displays "1/" followed by MAX_DECK_NUM.
		_textDeckIndex.text = ( deckIndex + 1 ).ToString() + "/" + DeckUtility.MAX_DECK_NUM;


		// Only the first entry of QuestTicketList is counted; the ticket button is active only
		// when it holds at least one ticket.
		var skipTicket = UserDataManager.instance.Proxy.QuestTicketList.FirstOrDefault();
		int skipTicketNum = ( skipTicket != null ) ? skipTicket.num : 0;
        _textTicketCount.text = skipTicketNum.ToString();
		_buttonTicket.SetButtonActive( skipTicketNum > 0 );

		#endregion
    }

	void FirstViewDeckIndex()
	{
		List<ApiData.UserCharacterSet> parties = UserDataManager.instance.Proxy.UserPartyCharas;
		int deckId = UserDataManager.instance.Proxy.LastDeckId;

		//初回はデッキIDからデッキを開く
		deckIndex = (isFirstSelect) ? parties.FindIndex( (e) => e.type == deckId ) : deckIndex;
		PuzzleDataManager.UserSelectDeckType = parties[ deckIndex ].type;
		isFirstSelect = false;
	}

    void OnIconClick(ItemDeckIcon item)
    {
        var param = new Dictionary<string, object>();
        param["id"] = item.CharaId;
        UIManager.ShowPopup("PopupCharacterDetail", param);
    }

	void OnChangeMember( ItemDeckMember itemMember )
    {
		var param = new Dictionary<string, object>();
		param["deckIndex"] = deckIndex;
		param["memberIndex"] = itemMember.MenberIndex;
		// Closing the change list reruns SetData, so the replaced member and the new totals
		// appear.
		NoParameterDel onClose = () =>
		{
			SetData();
		};
		param["onClickClose"] = onClose;

		UIManager.ShowPopup( "PopupDeckCharaChangeList", param );
    }

    public void OnLeftButton()
    {
        // DeckUtility.LoopIndex normalises the index before it is used on UserPartyCharas and
        // before the rebuild.
        deckIndex--;
        deckIndex = DeckUtility.LoopIndex(deckIndex);
        userSet = UserDataManager.instance.Proxy.UserPartyCharas[deckIndex];
       
        SetData();
    }

    public void OnRightButton()
    {
        deckIndex++;
        deckIndex = DeckUtility.LoopIndex(deckIndex);
        userSet = UserDataManager.instance.Proxy.UserPartyCharas[deckIndex];
        SetData();
    }

}
