/*
 * Fills one entry of the gacha list with a period label, a downloaded banner, a looping carousel
 * of pickup characters, and purchase buttons chosen by payment type and the user's ticket stock.
 * Setup runs OpSetup on CoroutineProcessor, and the first member of itemData.m_Member supplies the
 * period and the pickups for the whole entry. A button click checks the period, then compares the
 * fresh balance from GetUseNum with payment_num and shows either a confirm popup that calls
 * Gacha.instance.ExecGacha or a shortage popup. SetPickupPosition and MovePickupPosition share
 * _pickupIndex and _isPickupPosMoved, and Update keeps this element's height equal to its two
 * panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;
using Constants;
using DG.Tweening;

/// <summary>ガチャ一覧アイテム</summary>
public class ItemGacha : MonoBehaviour {
	
	/// <summary>
	/// Update sums this panel's height with the button panel's and copies the total onto this
	/// element.
	/// </summary>
	[SerializeField] RectTransform _transCommonPanel;
	[SerializeField] RectTransform _transButtonPanel;
	[SerializeField] Image _imageBanner;
	/// <summary>
	/// Shown only when some member is paid with event points; _textEventPoint then shows the
	/// balance.
	/// </summary>
	[SerializeField] RectTransform _eventPoint;
	[SerializeField] Text _textEventPoint;
	[SerializeField] Text _textPeriod;

	[Header("Pickup")]
	[SerializeField] ScrollRect _scrollPickup;
	/// <summary>
	/// Template card that OpSetup hides, moves under the scroll view and clones once per slot; its
	/// width is the step for every carousel position.
	/// </summary>
	[SerializeField] ItemGachaPickup _itemPickupPrefab;

	[Header("Buttons")]
	[SerializeField] EffectButton[] _buttons;
	
	/// <summary>
	/// Shown card as an index into pickup_id_list; card k sits in slot k+1 because a copy of the
	/// last card fills slot 0.
	/// </summary>
	public GachaItem itemData;
	int _pickupIndex = 0;
	/// <summary>
	/// True while a carousel tween runs, so clicks during it are ignored.
	/// </summary>
	bool _isPickupPosMoved = false;
	ApiData.GachaList _baseGachaList;
	
	/// <summary>
	/// Last applied height; it starts at 0, so the first Update resizes unless the panels total 0.
	/// </summary>
	float _height;

	/// <summary>ボタン種類</summary>
	enum ButtonType {
		/// <summary>イベントポイント</summary>
		Point,

		/// <summary>イベントポイント１０回</summary>
		Point10,

		/// <summary>ダイヤ</summary>
		Diamond,

		/// <summary>ダイヤ１０回</summary>
		Diamond10,

		/// <summary>コイン</summary>
		Coin,
		
		/// <summary>コイン１０回</summary>
		Coin10,

		/// <summary>チケット</summary>
		Ticket,
		
		/// <summary>チケット１０回</summary>
		Ticket10,
	}

	/// <summary>
	/// Returns the coroutine so a caller can wait for the whole setup, including the banner
	/// download and the event point request.
	/// </summary>
	public Coroutine Setup (GachaItem itemData) {
		return CoroutineProcessor.Start(OpSetup(itemData));
	}

	IEnumerator OpSetup (GachaItem itemData) {
		this.itemData = itemData;
		// Needs at least one member, because the first one decides the period text and the
		// pickups.
		_baseGachaList = itemData.m_Member[0];

		// Only event ids of 100 or more show an end date, e.g. event_id 120 prints ToDate() as a
		// date, while 0 clears the text.
		bool isEvent = 100 <= _baseGachaList.event_id;
		if (isEvent) {
			DateTime date = _baseGachaList.ToDate();
			_textPeriod.text = date.ToString("yyyy/MM/ddまで");
		} else {
			_textPeriod.text = string.Empty;
		}

		// バナー
		string url = "button_gacha_" + itemData.m_GachaGroupId + "_" + itemData.m_BannerVersion + ".png";

		Debug.Log("GachaBanner:" + url);

		// Polls every frame until the download ends; if no texture arrived, the banner keeps its
		// current sprite.
		DownLoadImageData imageData = ImageDownLoader.download(url, "img");
		while(!imageData.IsFinish){
			yield return null;
		}
		if(imageData.ImageTexture != null){
			_imageBanner.sprite = imageData.convertSprite();
		}
		
		// ピックアップ
		_itemPickupPrefab.gameObject.SetActive(false);
		// A prefab asset has no scene name, so only a template that lives in the scene is
		// reparented.
		if (_itemPickupPrefab.gameObject.scene.name != null) {
			_itemPickupPrefab.transform.SetParent(_scrollPickup.transform, false);
		}
		// Slots hold last, 0..n-1, then first; e.g. 3 pickups give 2,0,1,2,0, so the carousel can
		// step one past either end before snapping back.
		RectTransform content = _scrollPickup.content;
		// 最後を先頭に
		CreatePickup(content, _baseGachaList.pickup_id_list.Count - 1);
		// 中央
		for (int i = 0; i < _baseGachaList.pickup_id_list.Count; i++) {
			CreatePickup(content, i);
		}
		// 先頭を最後に
		CreatePickup(content, 0);

		// Waits one frame so layout gives the cards their width before the content is positioned.
		yield return null;

		// 先頭へ
		SetPickupPosition(_pickupIndex);

		// ボタン
		int useEventPoint = 0;
		// The first event point member, if any, decides the shown balance.
		ApiData.GachaList eventPointGacha = itemData.m_Member.FirstOrDefault(x => x.payment_id == (int)GameCurrency.EVENT_POINT);
		_eventPoint.gameObject.SetActive(eventPointGacha != null);
		if(eventPointGacha != null) {
			StaticMonoBehaviour<ApiDataManager>.instance.RequestEventPoint(eventPointGacha.event_id);
			// Waits for the request so GetUseNum reads the fresh event point data.
			while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy) {
				yield return null;
			}
			useEventPoint = GetUseNum(ButtonType.Point, eventPointGacha, null);
			_textEventPoint.text = useEventPoint.ToString();
		}
		// Every button starts hidden; only those matched below are shown.
		for (int i = 0; i < _buttons.Length; i++) {
			_buttons[i].SetActive(false);
		}
		UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;
		int useDiamondNum = userInfo.diamondAll;
		int useCoinNum = userInfo.coin;
		List<GashaTicketList> ticketList = UserDataManager.instance.Proxy.UserGashaTicketList;
		for (int i = 0; i < itemData.m_Member.Count; i++) {
			ApiData.GachaList gacha = itemData.m_Member[i];
			// Ticket stock is the entry whose item_id equals this member's group_id, or 0 if there
			// is none.
			GashaTicketList g = ticketList.FirstOrDefault(x => x.item_id == gacha.group_id);
			int useTicketNum = (g != null) ? g.num : 0;
			// Ticket and diamond buttons exclude each other, e.g. with 4 tickets the single ticket
			// and ten-pull diamond buttons show; with 0 tickets both diamond buttons show.
			switch ((GameCurrency)gacha.payment_id) {
				case GameCurrency.EVENT_POINT:		// イベントポイント
					// Any count other than 1 selects the ten-pull button.
					if (gacha.num == 1) {
						SetupButton(ButtonType.Point, gacha);
					} else {
						SetupButton(ButtonType.Point10, gacha);
					}
						
					break;
				case GameCurrency.TICKET:	// チケット
					if (gacha.num == 1) {
						if (0 < useTicketNum) {
							SetupButton(ButtonType.Ticket, gacha, g);
						}
					} else {
						if (10 <= useTicketNum) {
							SetupButton(ButtonType.Ticket10, gacha, g);
						}
					}
					break;
				case GameCurrency.DIAMOND:
				case GameCurrency.DIAMOND_BOUGHT:	// ダイヤ
					if (gacha.num == 1) {
						if (0 == useTicketNum) {
							SetupButton(ButtonType.Diamond, gacha);
						}
					} else {
						if (useTicketNum < 10) {
							SetupButton(ButtonType.Diamond10, gacha);
						}
					}
					break;
				case GameCurrency.COIN:	// コイン
					if (gacha.num == 1) {
							SetupButton(ButtonType.Coin, gacha);
						} else {
							SetupButton(ButtonType.Coin10, gacha);
						}
					break;
				default:
					// An unknown payment id shows no button.
					Debug.LogError("payment_id:" + gacha.payment_id);
					break;
			}
		}
	}

	void Update () {
		// On a height change the element is resized, and the parent ContentSizeFitter is switched
		// off and on so the list recomputes its layout.
		float height = _transCommonPanel.rect.height + _transButtonPanel.rect.height;
		if (_height != height) {
			_height = height;
			RectTransform trans = this.transform as RectTransform;
			Rect rect = trans.rect;
			rect.height = height;
			trans.sizeDelta = rect.size;
			
			// GetComponentInParent also searches this object itself.
			ContentSizeFitter fitter = this.transform.GetComponentInParent<ContentSizeFitter>();
			fitter.enabled = false;
			fitter.enabled = true;
		}
	}

	/// <summary>
	/// ピックアップの生成
	/// </summary>
	void CreatePickup (RectTransform content, int index) {

		ItemGachaPickup itemPickup = Instantiate<ItemGachaPickup>(_itemPickupPrefab, content);
		itemPickup.gameObject.SetActive(true);
		// Each clone is named after its chara_id.
		itemPickup.name = _baseGachaList.pickup_id_list[index].chara_id.ToString();
		itemPickup.Setup(_baseGachaList, _baseGachaList.pickup_id_list[index]);
	}

	void SetupButton (ButtonType buttonType, ApiData.GachaList gacha, GashaTicketList ticket = null) {
		Debug.Log("SetupButton:" + buttonType.ToString());
		
		EffectButton button = _buttons[(int)buttonType];
		// Earlier listeners are removed, so a reused button runs only the latest member and ticket
		// captured by this closure.
		button.onClickWhenEffectOver.RemoveAllListeners();
		button.onClickWhenEffectOver.AddListener(()=>{
			OnButtonClick(buttonType, gacha, ticket);
		});
		button.SetActive(true);
		// Needs a child named TextNum with a Text; it shows the cost payment_num, not the balance.
		Text text = button.transform.Find("TextNum").GetComponent<Text>();
		if (gacha != null) {
			
			Debug.Log("payment_id:" + gacha.payment_id.ToString());

			text.text = gacha.payment_num.ToString();
		}

		CoroutineProcessor.Start(OpUpdateButton(button, buttonType, gacha, ticket));
	}

	IEnumerator OpUpdateButton (EffectButton button, ButtonType buttonType, ApiData.GachaList gacha, GashaTicketList ticket) {
		// Repeats at each frame end until this component is destroyed, which makes this != null
		// false.
		while(this != null) {
			int useNum = GetUseNum(buttonType, gacha, ticket);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Reads the balance fresh on each call: the cached event points, the user's diamonds or coins,
	/// or the stock of the ticket with the same item_id, and 0 when the data is missing.
	/// </summary>
	int GetUseNum (ButtonType buttonType, ApiData.GachaList gacha, GashaTicketList ticket) {
		int useNum = 0;
		UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;
		List<GashaTicketList> ticketList = UserDataManager.instance.Proxy.UserGashaTicketList;
		switch (buttonType) {
			case ButtonType.Point :
			case ButtonType.Point10 :
				EventPoint eventPoint = (EventPoint)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_POINT);
				useNum = (eventPoint != null) ? eventPoint.event_point : 0;
				break;
			case ButtonType.Diamond:
			case ButtonType.Diamond10:
				useNum = userInfo.diamondAll;
				break;
			case ButtonType.Coin:
			case ButtonType.Coin10:
				useNum = userInfo.coin;
				break;
			case ButtonType.Ticket:
			case ButtonType.Ticket10:
				GashaTicketList g = (ticketList != null) ? ticketList.FirstOrDefault(x => x.item_id == ticket.item_id) : null;
				useNum = (g != null) ? g.num : 0;
				break;
		}
		return useNum;
	}
	
	void OnButtonClick (ButtonType buttonType, ApiData.GachaList gacha, GashaTicketList ticket) {
		// An ended period takes priority over any balance check.
		if (!gacha.ComputePeriod()) {
			ConfirmPeriod(buttonType, gacha, ticket);
			return;
		}

		int useNum = GetUseNum(buttonType, gacha, ticket);

		// Both branches confirm only when the balance covers the cost, e.g. 25 points against a
		// cost of 30 open the shortage popup.
		if (ticket != null && useNum >= gacha.payment_num) {
			// チケット
			ConfirmGacha(buttonType, useNum, gacha, ticket);
		} else if (gacha != null && useNum >= gacha.payment_num) {
			ConfirmGacha(buttonType, useNum, gacha, ticket);
		} else {
			ConfirmUseNum(buttonType, useNum, gacha, ticket);
		}
	}

	/// <summary>
	/// Shows an info popup of type 0 and, once it closes, reloads the gacha scene half a second
	/// later.
	/// </summary>
	void ConfirmPeriod (ButtonType buttonType, ApiData.GachaList gacha, GashaTicketList ticket) {
		Dictionary<string, object> param = new Dictionary<string, object>();
		StringBuilder builder = new StringBuilder();
		param["title"] = ("ガチャ購入エラー");
		param["message"] = ("ガチャの開催期間が終了しているため購入できませんでした");
		param["type"] = 0;
		
		UIManager.ShowPopup("PopupCommon", param, (data) => {
			// Invoke finds the method by name, so renaming ReloadGacha breaks this without a
			// compile error.
			Invoke("ReloadGacha", 0.5f);
		});
	}
	
	void ReloadGacha () {
		SceneDirector.instance.ReloadScene(Scenes.GACHA, null, UIManager.TransitionType.Default);
	}
	
	/// <summary>
	/// Builds a type 1 popup that quotes cost and balance; only a result dictionary whose confirm
	/// flag is true starts the draw, with the member id under exec.
	/// </summary>
	void ConfirmGacha (ButtonType buttonType, int useNum, ApiData.GachaList gacha, GashaTicketList ticket) {
		Dictionary<string, object> param = new Dictionary<string, object>();
		StringBuilder builder = new StringBuilder();

		switch(buttonType) {
			case ButtonType.Point:
			case ButtonType.Point10:
				param["title"] = gacha.name;
				builder.AppendFormat("イベントポイントを{0}Pt消費してガチャを引きますか？\n＜所持イベントポイント＞\n{1}Pt", gacha.payment_num, useNum);
				param["message"] = builder.ToString();
				break;
			case ButtonType.Diamond:
			case ButtonType.Diamond10:
				param["title"] = gacha.name;
				builder.AppendFormat("スターコインを{0}個消費してガチャを引きますか？\n＜所持スターコイン＞\n{1}個", gacha.payment_num, useNum);
				param["message"] = builder.ToString();
				break;
			case ButtonType.Coin:
			case ButtonType.Coin10:
				param["title"] = gacha.name;
				builder.AppendFormat("ゴーゴーメダルを{0}個消費してガチャを引きますか？\n＜所持ゴーゴーメダル＞\n{1}個", gacha.payment_num, useNum);
				param["message"] = builder.ToString();
				break;
			case ButtonType.Ticket:
			case ButtonType.Ticket10:
				param["title"] = gacha.name;
				builder.AppendFormat("チケットを{0}枚消費してガチャを引きますか？\n＜所持チケット＞\n{1}枚", gacha.payment_num, useNum);
				param["message"] = builder.ToString();
				break;
		}
		param["type"] = 1;
		
		UIManager.ShowPopup("PopupCommon", param, (data)=>{
			if(data != null && ((Dictionary<string, object>)data).ContainsKey("confirm") && (bool)((Dictionary<string, object>)data)["confirm"]) {
				Dictionary<string, object> otherParam = new Dictionary<string, object>();
				otherParam["exec"] = gacha.id;
				Gacha.instance.ExecGacha(otherParam);
			}
		});
	}

	/// <summary>
	/// Each currency gets its own shortage popup; diamonds use a separate popup that opens the
	/// purchase menu half a second after a confirm.
	/// </summary>
	void ConfirmUseNum (ButtonType buttonType, int useNum, ApiData.GachaList gacha, GashaTicketList ticket) {
		Dictionary<string, object> param = new Dictionary<string, object>();
		StringBuilder builder = new StringBuilder();

		switch(buttonType) {
			case ButtonType.Point:
			case ButtonType.Point10:
				param["title"] = "イベントポイント不足";
				builder.AppendFormat("イベントポイントが不足しています\n＜所持イベントポイント＞\n{0}Pt", useNum);
				param["message"] = builder.ToString();
				param["type"] = 0;
				UIManager.ShowPopup("PopupCommon", param, (data)=>{
				});
				break;
			case ButtonType.Diamond:
			case ButtonType.Diamond10:
				// A fresh dictionary is used, so this popup gets only a message.
				param = new Dictionary<string, object>();
				param["message"] = "スターコインが不足しております。\nスターコインを購入しますか？";
				UIManager.ShowPopup("PopupShortageDiamond", param, (data)=>{
					if(data != null && ((Dictionary<string, object>)data).ContainsKey("confirm") && (bool)((Dictionary<string, object>)data)["confirm"]) {
						Invoke("OpenMenuBuyDiamond", 0.5f);
					}
				});
				break;
			case ButtonType.Coin:
			case ButtonType.Coin10:
				param["title"] = "ゴーゴーメダル不足";
				builder.AppendFormat("ゴーゴーメダルが不足しています\n＜所持ゴーゴーメダル＞\n{0}個", useNum);
				param["message"] = builder.ToString();
				param["type"] = 0;
				UIManager.ShowPopup("PopupCommon", param, (data)=>{
				});
				break;
			case ButtonType.Ticket:
			case ButtonType.Ticket10:
				param["title"] = "チケット不足";
				builder.AppendFormat("チケットを{0}枚消費してガチャを引きますか？\n＜所持チケット＞\n{1}枚", gacha.payment_num, useNum);
				param["message"] = builder.ToString();
				param["type"] = 0;
				UIManager.ShowPopup("PopupCommon", param, (data)=>{
				});
				break;
		}
		
	}

	void OpenMenuBuyDiamond () {
		UIManager.OpenMenuBuyDiamond(null);
	}

	public void OnButtonClickPickupLeft () {
		MovePickupPosition(-1);
	}

	public void OnButtonClickPickupRight () {
		MovePickupPosition(1);
	}

	/// <summary>ピックアップの位置を入れ替え</summary>
	void SetPickupPosition (int index) {
		// Uses _pickupIndex: x = -(index+1)*width, e.g. index 0 and a width of 300 give -300, the
		// first real card after the leading copy.
		RectTransform trans = _itemPickupPrefab.transform as RectTransform;
		float sizex = trans.rect.width;
		RectTransform content = _scrollPickup.content;
		float posx = (-1f * (_pickupIndex + 1) * sizex);
		content.anchoredPosition = new Vector2(posx, content.anchoredPosition.y);
	}

	/// <summary>ピックアップの位置をアニメーションさせて動かす</summary>
	void MovePickupPosition (int addIndex) {

		// A second click while a tween runs is dropped.
		if(_isPickupPosMoved) {
			return;
		}

		_isPickupPosMoved = true;

		int index = _pickupIndex + addIndex;

		RectTransform trans = _itemPickupPrefab.transform as RectTransform;
		float sizex = trans.rect.width;
		RectTransform content = _scrollPickup.content;
		// The target uses the unwrapped index, so stepping right from the last card scrolls onto
		// the trailing copy of card 0.
		float posx = (-1f * (index + 1) * sizex);

		// Wraps into 0..n-1, e.g. with 3 pickups -1 becomes 2 and 3 becomes 0.
		_pickupIndex = (index + _baseGachaList.pickup_id_list.Count) % _baseGachaList.pickup_id_list.Count;

		Debug.Log("pickupIndex:" + _pickupIndex);

		// The tween takes 1 second with snapping; if it crossed an end, the content then jumps
		// from the copy to the matching real card, and only after that are moves allowed again.
		content.DOAnchorPosX(posx, 1f, true).OnComplete(() => {
			if (addIndex > 0 && _pickupIndex == 0) {
				SetPickupPosition(_pickupIndex);
			} else if (addIndex < 0 && _pickupIndex == (_baseGachaList.pickup_id_list.Count - 1)) {
				SetPickupPosition(_pickupIndex);
			}
			_isPickupPosMoved = false;
		});
	}

	public void OnButtonClickEmissionList(){
		// With no members nothing opens; otherwise the first member's id builds the lineup page
		// shown in a webview popup.
		if(itemData.m_Member.Count == 0){
			return;
		}
		string url = GlobalSettings.GachaPage(itemData.m_Member[0].id.ToString());
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["title"] = "ガチャラインナップ";
		param["url"] = url;
		UIManager.ShowPopup("PopupWebview", param);
	}
}
