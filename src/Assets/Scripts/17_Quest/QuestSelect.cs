/*
 * Builds the stage list for one quest. Init shows the quest in the area header, asks the server
 * for the current stage list, and then applies the stored difficulty. Applying a difficulty
 * updates the difficulty buttons from whether the normal and hard lists contain stages. It also
 * stores the choice in PuzzleDataManager and rebuilds the scroll content with one ItemStage per
 * stage. Clicking a stage starts the puzzle, and opening a stage's panel first closes all the
 * others.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ApiData;

public class QuestSelect : MonoBehaviour {
	[System.Serializable]
	public class ButtonParam
	{
		public enum State
		{
			Active,
			Inactive,
			Empty,
		}
		public State state;
		public EffectButton button;
		/// <summary>
		/// sprites is read at index 1 for an Active or Inactive button and at index 2 for an Empty
		/// one, so each array needs at least three entries.
		/// </summary>
		public Sprite[] sprites;
	}

	//===============================================================================
	//
	//		Serialize
	//
	//===============================================================================
	[SerializeField] private ItemArea			_itemArea;
	[SerializeField] private ScrollRect			_scrollRectStage;
	[SerializeField] private ItemStage			_itemStagePrefab;
	/// <summary>
	/// Element i is paired with lists[i] (normal, then hard) and is also indexed by the
	/// QuestDifficulty value, so the array can have at most two entries.
	/// </summary>
	[SerializeField] private ButtonParam[]		_buttonTypes;

	//===============================================================================
	//
	//		publicメソッド
	//
	//===============================================================================
	public Coroutine Init( int event_id, int quest_id )
	{
		return StartCoroutine( OpInit( event_id, quest_id ) );
	}

	private IEnumerator OpInit( int event_id, int quest_id )
	{
		ClearList( );

		// 指定されたイベントとクエストを探す
		List<QuestList> questList = ( List<QuestList> )StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.QUEST_LIST );
		// FirstOrDefault gives null when no quest matches, and that null is still handed to the
		// area.
		QuestList quest = questList.FirstOrDefault( x => x.event_id == event_id && x.quest_id == quest_id );

		// エリアに情報をセット
		QuestListItemData questItemData = new QuestListItemData( ) { questList = quest };

		_itemArea.SetData( questItemData, 0 );
		// The header's buttons are disabled, so the area only displays the quest.
		UIManager.SetEnableButtons( _itemArea.gameObject, false );
		_itemArea.gameObject.SetActive( true );

		// サーバーに最新のステージリストをリクエスト
		yield return StartCoroutine( GetStageListFromServer( event_id, quest_id ) );

		// ステージリストが無ければ終了
		ApiData.StageList stageListNow = ( StageList )StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.STAGE_LIST );
		// Stops before a difficulty is applied, which leaves the stage list empty after the
		// earlier ClearList.
		if( stageListNow == null )
		{
			yield break;
		}

		// The coroutine is not yielded, so Init's coroutine finishes while the list is still being
		// built.
		SetQuestDifficulty( PuzzleDataManager.questDifficulty );
	}

	/// <summary>
	/// クエストの難易度を変更（通常か高難易度）
	/// </summary>
	/// <param name="difficulity">どっち？</param>
	private Coroutine SetQuestDifficulty( PuzzleDataManager.QuestDifficulty difficulity )
	{
		return StartCoroutine( OpSetQuestDifficulty(difficulity) );
	}

	private IEnumerator OpSetQuestDifficulty( PuzzleDataManager.QuestDifficulty difficulity )
	{
		// ステージリスト
		var stageList = (StageList)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.STAGE_LIST );

		// 難易度ごとのリストを取る
		List<Stage>[] lists = new List<Stage>[]
		{
			stageList.normal,
			stageList.hard,
		};

		// 難易度のボタンの状態を更新
		for(int i = 0 ; i < _buttonTypes.Length ; i ++ )
		{
			var x = _buttonTypes[i];
			// Every button is reset first. For example, an empty hard list marks the hard button
			// Empty, and choosing hard then falls back to Normal below.
			x.state = lists[i].Count > 0 ? ButtonParam.State.Inactive : ButtonParam.State.Empty;
		}

		// 空白状態のボタンが選ばれていたら、ノーマルを選択状態にする
		if( _buttonTypes[(int)difficulity].state == ButtonParam.State.Empty )
		{
			// The Normal button's own state is not checked, so it becomes Active even when the
			// normal list is empty.
			difficulity = PuzzleDataManager.QuestDifficulty.Normal;
		}
		
		// ボタンを変更する
		_buttonTypes[(int)difficulity].state = ButtonParam.State.Active;

		for(int i = 0 ; i < _buttonTypes.Length ; i ++ )
		{
			var x = _buttonTypes[i];

			EffectButton btn = x.button;

			// Active and Inactive both use sprite 1. Only the next line tells them apart: only
			// Inactive buttons can be clicked, so the selected difficulty cannot be clicked again.
			btn.SetSprite( ( x.state == ButtonParam.State.Empty ) ? x.sprites[2] : x.sprites[1], false, false );
			btn.SetButtonActive( x.state == ButtonParam.State.Inactive );
		}

		// データに反映
		PuzzleDataManager.questDifficulty = difficulity;

		// セットデータを表示
		yield return OpSetDataToList();
	}

	/// <summary>
	/// ステージリストをサーバーから取得する
	/// </summary>
	public IEnumerator GetStageListFromServer(int event_id , int quest_id)
	{
		// Waits on the manager's busy flag, then checks this packet's result. A failure only ends
		// the wait early, and the caller reads STAGE_LIST anyway.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestStageList( event_id , quest_id );

		while( StaticMonoBehaviour<UserDataManager>.instance.IsBusy )
		{
			yield return null;
		}
		if( HTTP.PacketSuccession( packetNumber ) == false )
		{
			yield break;
		}
	}

	private void ClearList( )
	{
		RectTransform itemParent = _scrollRectStage.content;

		// プレハブの親を設定し、プレハブを非表示にする。
		if( _itemStagePrefab.gameObject.scene.name != null )
		{
			// A template placed in the scene is moved out of content so the loop below does not
			// destroy it. A prefab asset has a null scene name and is left where it is.
			_itemStagePrefab.transform.SetParent( itemParent.parent , false );
		}
		_itemStagePrefab.gameObject.SetActive(false);

		// セットされているデータをクリア
		for( int i = itemParent.childCount - 1 ; i >= 0 ; i-- )
		{
			// Destroy is deferred until the end of the frame. DetachChildren empties content at
			// once, so childCount is zero for the rebuild and for OnPanelOpenClick.
			GameObject.Destroy( itemParent.GetChild(i).gameObject );
		}
		itemParent.DetachChildren( );
	}

	private IEnumerator OpSetDataToList( )
	{
		ClearList( );

		RectTransform content = _scrollRectStage.content;
		Dictionary<int, StageListItemData> pDatas = new Dictionary<int, StageListItemData> ();

		/// stage data
		{
			pDatas = new Dictionary<int, StageListItemData>();
			var stageList = (ApiData.StageList)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.STAGE_LIST );

			bool isHard = ( PuzzleDataManager.questDifficulty == PuzzleDataManager.QuestDifficulty.Hard );
			List<Stage> list = !isHard ? stageList.normal : stageList.hard;

			// Highest stage_id comes first; for example, ids 1, 2, 3 are listed as 3, 2, 1.
			IOrderedEnumerable<Stage> datas = list.OrderByDescending( x => x.stage_id );

			// データの数だけリストアイテムを生成し、表示設定をする
			foreach (Stage data in datas) 
			{
				var itemData = new StageListItemData() 
				{ 
					stage = data , 
				};
				ItemStage item = Instantiate(_itemStagePrefab, content);
				item.gameObject.SetActive(true);
				// Each item's Setup is awaited before the next item is created, and its click
				// handlers are assigned only after Setup finishes.
				yield return item.Setup(itemData, true);

				item.onClick = OnItemClick;
				item.onPanelOpenClick = OnPanelOpenClick;
			}
		}
	}

	void OnItemClick( ItemStage item )
	{
		StageListItemData data = item.data;
		PuzzleDataManager.StartPuzzle( GameType.DEFAULT , data );
	}

	void OnPanelOpenClick( ItemStage item , bool isOn )
	{
		RectTransform content = _scrollRectStage.content;
		
		// 一旦全部閉じる
		for( int i = 0 ; i < content.childCount ; i ++ )
		{
			// ClearList keeps the template out of content, so each child here is an instantiated
			// ItemStage.
			ItemStage stage = content.GetChild(i).GetComponent<ItemStage>(); 
			stage.PanelClose();
		}

		// オンならひらく
		if( isOn == true )
		{
			item.PanelOpen( );
		}
	}

	/// <summary>
	/// [ボタンイベント] 難易度を「上級」に変更（※インスペクタで登録して使用すること）
	/// </summary>
	public void OnButtonClickChangeHard( )
	{
		ChangeButtonQuestDifficulty( PuzzleDataManager.QuestDifficulty.Hard );
	}

	/// <summary>
	/// [ボタンイベント] 難易度を「通常」に変更（※インスペクタで登録して使用すること）
	/// </summary>
	public void OnButtonClickChangeNormal( )
	{
		ChangeButtonQuestDifficulty( PuzzleDataManager.QuestDifficulty.Normal );
	}

	/// <summary>
	/// クエスト難易度ボタンを押したときの共通処理（設定が変カキを防止、ボタンの見た目を更新等）
	/// </summary>
	/// <param name="level">クエスト難易度の設定</param>
	private void ChangeButtonQuestDifficulty( PuzzleDataManager.QuestDifficulty level )
	{
		// Choosing the difficulty that is already set returns at once, so the list is not rebuilt.
		if( PuzzleDataManager.questDifficulty == level )
		{
			return;
		}

		SetQuestDifficulty(level);
	}
}
