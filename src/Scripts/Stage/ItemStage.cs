/*
 * Builds one cell of a stage list with a header (title, stamina cost, enemy attribute, status icon
 * and a background picked by event id) and a detail panel that can be folded away. Setup starts a
 * coroutine that fills the header and shrinks the cell to header height. It then waits for a
 * stage-mission request made through UserDataManager, reads the result back from ApiDataManager,
 * and builds the mission rows, star icons and reward icons from it. PanelOpen and PanelClose show
 * or hide the panel and resize the cell's height. The stage-info button's sprite (sprites[0]
 * closed, sprites[1] open) is what OnButtonClickStageInfo reads to decide what onPanelOpenClick
 * reports. Setup must run before the panel methods, because it caches _rectTransform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
 
 public class StageListItemData : EndlessListItemData
 {
	public ApiData.Stage stage;
	/// <summary>
	/// Filled by OpSetup only after the mission request finishes, so it should be read only once
	/// the Setup coroutine has completed.
	/// </summary>
	public ApiData.StageMission stageMission; 
 }

public class ItemStage : Graphic
{
	/// <summary>
	/// ボタンの見た目の設定
	/// </summary>
	[System.Serializable]
	public class ButtonParam
	{
		public EffectButton button;
		public Sprite[] sprites;
	}

	/// <summary>
	/// 背景の設定.
	/// </summary>
	[System.Serializable]
	public class BgParam
	{
		public Sprite sprite;
		public Color color;
	}

	public enum State
	{
		None = 0,//通常
		PanelOpen,//パネルを開く
		PanelClick,//パネルがクリックされている
	}

	/// <summary>
	/// セルのヘッダ部分.
	/// </summary>
	[SerializeField]
	private RectTransform _header;

	/// <summary>
	/// セルのパネル部分.
	/// </summary>
	[SerializeField]
	private RectTransform _panel;

	/////////////////////////////////////////////
	/// パネル（大）のデザイン
	/////////////////////////////////////////////

	[Header("Header")]

	/// <summary>
	/// ステージ画像ボタン.
	/// </summary>
	[SerializeField]
	private EffectButton _button;

	/// <summary>
	/// ステージタイトル.
	/// </summary>
	[SerializeField]
	private Text _textTitle;

	/// <summary>
	/// 属性アイコン.
	/// </summary>
	[SerializeField]
	private Image _imageAttribute;

	/// <summary>
	/// Newアイコンの表示.
	/// </summary>
	[SerializeField]
	private Image _imageNew;

	/// <summary>
	/// Clearアイコンの表示.
	/// </summary>
	[SerializeField]
	private Image _imageClear;

	/// <summary>
	/// Completeアイコンの表示.
	/// </summary>
	[SerializeField]
	private Image _imageComplete;

	/// <summary>
	/// ステージ情報ボタン.
	/// </summary>
	[SerializeField]
	private ButtonParam _buttonStageInfo;

	/// <summary>
	/// 消費スタミナ.
	/// </summary>
	[SerializeField]
	private Text _textStamina;

	/// <summary>
	/// ミッション表示.
	/// </summary>
	[SerializeField]
	private RectTransform _transMissionStars;

	/// <summary>
	/// ★を生成.
	/// </summary>
	[SerializeField]
	private Image _itemMissionStarPrefab;

	/// <summary>
	/// パネルのボタン部分背景.
	/// </summary>
	[SerializeField]
	private BgParam[] _paramBgs;
	/////////////////////////////////////////////
	///　パネル（小）のデザイン
	/////////////////////////////////////////////
	/// <summary>
	/// ドロップアイテム.
	/// </summary>
	[Header("Panel")]
	[SerializeField]
	private Image _imageDropItem;

	/// <summary>
	/// クリア報酬アイテム.
	/// </summary>
	[SerializeField]
	private Image _imageCompleteItem;
	
	/// <summary>
	/// 初回クリア報酬アイテム.
	/// </summary>
	[SerializeField]
	private Image _imageFirstItem;
 
	/// <summary>
	/// ミッション表示.
	/// </summary>
	[SerializeField]
	private RectTransform _transMissions;

	/// <summary>
	/// ミッション.
	/// </summary>
	[SerializeField]
	private ItemMission _itemMissionPrefab;

	/// <summary>
	/// 属性アイコン.
	/// </summary>
	[SerializeField]
	private Sprite[] _spriteAttributes;

	/// <summary>
	/// ドロップアイテムNoneスプライト
	/// </summary>
	[SerializeField]
	private Sprite _spriteDropEmpty;

	/// <summary>
	/// ミッションスプライト
	/// </summary>
	[SerializeField]
	private Sprite[] _spriteMissionStars;
	
	/// <summary>
	/// クリックイベント.
	/// </summary>
	public UnityEngine.Events.UnityAction<ItemStage> onClick;

	/// <summary>
	/// クリックイベント.
	/// </summary>
	public UnityEngine.Events.UnityAction<ItemStage, bool> onPanelOpenClick;

	/// <summary>
	/// 自身のRectTransform.
	/// </summary>
	private RectTransform _rectTransform;

	/// <summary>
	/// アイテムのデータ.
	/// </summary>
	public StageListItemData data;

	/// <summary>
	/// 初期化.
	/// </summary>
	public Coroutine Setup(StageListItemData data, bool isPanelInfo)
	{
		return this.StartCoroutine(this.OpSetup(data, isPanelInfo));
	}
	private IEnumerator OpSetup(StageListItemData data, bool isPanelInfo)
	{
		this.data = data;

		ApiData.Stage _stage = data.stage;
		// An event_id of 100 or more selects the second background and text colour, so event_id
		// 120 gives index 1 and event_id 5 gives index 0; _paramBgs therefore needs at least two
		// entries.
		int bgIndex = (data.stage.event_id >= 100) ? 1 : 0;
		_button.SetSprite(_paramBgs[bgIndex].sprite, true, true);
		_button.SetSprite(_paramBgs[bgIndex].sprite, false, false);
		_buttonStageInfo.button.SetActive(isPanelInfo); 
		SetStageInfoButtonSprite(_buttonStageInfo.sprites[0]);
		// PanelOpen and PanelClose read this cached transform, so they depend on Setup having run
		// first.
		_rectTransform = this.transform as RectTransform;

		//パネル

		_panel.gameObject.SetActive(false);
		// Keeps the current width and sets the height to the header alone, so a cell that is set
		// up again always starts collapsed.
		var rect = _rectTransform.rect; 
		rect.size = new Vector2(rect.size.x, _header.rect.height);
		rectTransform.sizeDelta = rect.size;

		_textTitle.text = _stage.name;  
		_textStamina.text = "消費スタミナ:" + _stage.stamina. ToString();
		_textStamina.color = _paramBgs[bgIndex].color;
		SetStateIcon();

		//属性
		int attr_id = _stage.enemy_attribute.Count > 0 ? _stage.enemy_attribute[0] : 1;
		_imageAttribute.sprite = _spriteAttributes[attr_id];   

		//通常ミッションIDからAPIで達成状況を取り込み
		//ミッション詳細表示

		yield return StartCoroutine(GetStageMissiionFromServer(_stage.event_id, _stage.quest_id, _stage.stage_id, _stage.difficulty));

		// If the request failed, GetStageMissiionFromServer simply ends, and this line still reads
		// whatever STAGE_MISSION data ApiDataManager holds.
		ApiData.StageMission stageMission = (ApiData.StageMission)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.STAGE_MISSION);
		data.stageMission = stageMission;
		//通常ミッション内容
		_itemMissionPrefab.transform.SetParent(_transMissions.parent, false);

		// A prefab asset that is not in any scene has a null scene name, so only a template placed
		// in the scene is hidden, which keeps it from showing as an extra row.
		if (_itemMissionPrefab.gameObject.scene.name != null)
		{
			_itemMissionPrefab.gameObject.SetActive(false);
		}



		// Creates one mission row for each mission id, looking up that id's master record and
		// passing it along with the server status.
		for (int i = 0; i < _stage.GetMissionId().Count; i++)
		{
			MasterData.MstStageMission mstStageMission = StaticMonoBehaviour<MasterDataManager>.instance.GetStageMissionById(_stage.GetMissionId()[i]);

			var dropItem = Instantiate(_itemMissionPrefab, _transMissions);
			dropItem.gameObject.SetActive(true);
			dropItem.Setup( mstStageMission, stageMission);
		}

		//★生成

		_itemMissionStarPrefab.transform.SetParent(_transMissionStars.parent, false);

		if (_itemMissionStarPrefab.gameObject.scene.name != null)
		{
			_itemMissionStarPrefab.gameObject.SetActive(false);
		}



		// Creates one star for each mission id, in the same order as the rows above.
		for (int i = 0; i < _stage.GetMissionId().Count; i++)
		{
			MasterData.MstStageMission mstStageMission = StaticMonoBehaviour<MasterDataManager>.instance.GetStageMissionById(_stage.GetMissionId()[i]);

			var dropItem = Instantiate(_itemMissionStarPrefab, _transMissionStars);
			dropItem.gameObject.SetActive(true);
			// Uses the cleared sprite (index 1) when the mission id is in clear_missoin_id and the
			// empty sprite (index 0) otherwise; with cleared ids [3, 7], mission 7 gets a filled
			// star.
			dropItem.sprite = stageMission.clear_missoin_id.Where(x => x == mstStageMission.id).Count() > 0 ? _spriteMissionStars[1] : _spriteMissionStars[0];

	
		}

		//ドロップキャラのサムネイル画像を生成.	 
		if (stageMission.drop_piece != null)
		{
			// A drop piece shows that character's thumbnail; with no drop piece the empty
			// placeholder sprite is used.
			ResourceManager.instance.SetupCharacterPartsThumbnailById(stageMission.drop_piece.character_id, _imageDropItem);
		}
		else
		{
			_imageDropItem.sprite = _spriteDropEmpty;
		}
		 
		//クリア報酬アイテムをスプライト生成.	
	 
		UIManager.SetIconSprite(_imageCompleteItem, stageMission.complete_reward.obj_kind, stageMission.complete_reward.obj_id);

		//初回クリア報酬アイテムをスプライト生成.	
		 
		UIManager.SetIconSprite(_imageFirstItem, stageMission.first_reward.obj_kind, stageMission.first_reward.obj_id);
	}


	private void SetStageInfoButtonSprite(Sprite sprite)
	{
		_buttonStageInfo.button.SetSprite(sprite, true, false);
		_buttonStageInfo.button.SetButtonActive(true);
		_buttonStageInfo.button.ChangeColor(Color.white);
	}


	/// <summary>
	/// フォアグランドアイコンを色々設定する
	/// </summary>
	private void SetStateIcon()
	{
		// The checks run in the order complete, then clear, then new, so at most one icon shows; a
		// stage that is both cleared and new shows only Clear.
		var _stage = data.stage;
		if (_stage.is_complete)
		{
			_imageComplete.gameObject.SetActive(true);
			_imageClear.gameObject.SetActive(false);
			_imageNew.gameObject.SetActive(false);
		}
		else if (_stage.is_clear)
		{
			_imageComplete.gameObject.SetActive(false);
			_imageClear.gameObject.SetActive(true);
			_imageNew.gameObject.SetActive(false);
		}
		else if (_stage.is_new)
		{
			_imageComplete.gameObject.SetActive(false);
			_imageClear.gameObject.SetActive(false);
			_imageNew.gameObject.SetActive(true);
		}
		else
		{
			_imageComplete.gameObject.SetActive(false);
			_imageClear.gameObject.SetActive(false);
			_imageNew.gameObject.SetActive(false);
		}
	}

	#region パネルを開く

	/// <summary>
	/// パネルを開く
	/// </summary>
	public void PanelOpen()
	{
		// An already open panel is not opened again, so the coroutine is not started twice.
		if (_panel.gameObject.activeSelf) return;
		StartCoroutine(OpPanelOpen());
	}

	private IEnumerator OpPanelOpen()
	{
		SetStageInfoButtonSprite(_buttonStageInfo.sprites[1]);
		_panel.gameObject.SetActive(true);
		var rect = _rectTransform.rect;
		// The height is the panel's distance below the top (its anchoredPosition.y made positive)
		// plus the panel's height; a panel at y = -120 with height 200 gives a cell 320 tall.
		rect.size = new Vector2(rect.size.x, -_panel.anchoredPosition.y + _panel.rect.height);
		rectTransform.sizeDelta = rect.size;

		yield break;
	}

	/// <summary>
	/// Waits frame by frame until UserDataManager is idle before sending, so it never overlaps a
	/// pending request, then waits again until the reply arrives; failure and success both end the
	/// coroutine the same way.
	/// </summary>
	public static IEnumerator GetStageMissiionFromServer(int event_id, int quest_id, int stage_id,int difficulty)
	{
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}

		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestStageMission(event_id,quest_id, stage_id,  difficulty);

		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}

		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
	}

	#endregion パネルを開く

	#region パネルを閉じる

	/// <summary>
	/// パネルを閉じる
	/// </summary>
	public void PanelClose()
	{
		// A panel that is already closed is left alone; otherwise the button, panel and height are
		// reset to match the collapsed state set up in OpSetup.
		if (!_panel.gameObject.activeSelf) return;

		SetStageInfoButtonSprite(_buttonStageInfo.sprites[0]);
		_panel.gameObject.SetActive(false);
		var rect = _rectTransform.rect;
		rect.size = new Vector2(rect.size.x, _header.rect.height);
		rectTransform.sizeDelta = rect.size;
	}

	#endregion パネルを閉じる

	#region クリック操作

	/// <summary>
	/// クリック処理.
	/// </summary>
	public void OnButtonClickStageInfo()
	{
		// showPanel is true when EffectButton.currentSelected still shows the closed sprite, which
		// means the click is a request to open. Whether PanelOpen or PanelClose is called is left
		// to the onPanelOpenClick listener.
		EffectButton btn = EffectButton.currentSelected;
		bool showPanel = btn.GetSprite () == _buttonStageInfo.sprites [0];
		if (onPanelOpenClick != null)
		{
			onPanelOpenClick(this, showPanel);
		}
	}

	/// <summary>
	/// Passes this cell to the onClick listener, if one is set, so it can respond to the stage that
	/// was chosen.
	/// </summary>
	public void OnButtonClick()
	{
		if (onClick != null)
		{
			onClick(this);
		}
	}

	#endregion クリック操作
}
