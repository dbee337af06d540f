/*
 * Shows the quest's treasure and coin counters and drives the pause menu during a puzzle. Clicking
 * the menu locks input, looks up the current stage and quest from the API data and opens the pause
 * popup with area, stage and wave details. Closing the popup either gives up the dungeon or
 * unlocks input. Coin changes are tweened through the Coin property, so the text tracks the value
 * on every step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class QuestPuzzleHeader : MonoBehaviour {
	int treasu;
	int coin;

	[SerializeField]
	Text coinText;

	[SerializeField]
	Text treasuText;

	[SerializeField]
	EffectButton menuButton;

	/// <summary>
	/// Assigning through the properties resets the fields and also writes both texts.
	/// </summary>
	void Awake(){
		Treasu = 0;
		Coin = 0;
	}
	public void OnClickMenu(){

		PuzzleManager.instance.InputManager.Lock();
		TargetQueset questParam = PuzzleDataManager.startQuestParam;

		ApiData.StageList stageList = (ApiData.StageList)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.STAGE_LIST );
		ApiData.Stage stageData = stageList.normal.Find((t) => {
			return t.quest_id == questParam.quest_id && t.stage_id == questParam.stage_id && t.event_id == questParam.event_id && t.difficulty == questParam.difficulty;
		});

		// The hard list is searched only when no normal stage matches all four ids.
		if(stageData == null){
			stageData = stageList.hard.Find((t) => {
				return t.quest_id == questParam.quest_id && t.stage_id == questParam.stage_id && t.event_id == questParam.event_id && t.difficulty == questParam.difficulty;
			});
		}

		if(stageData == null){
			Debug.LogError("Not found a stage data. stage_id=" + questParam.stage_id);
			return;
		}

		List<ApiData.QuestList> questList = (List<ApiData.QuestList>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.QUEST_LIST );
		ApiData.QuestList questData = questList.Find((t) => {
			if(t.quest_id == questParam.quest_id && t.event_id == questParam.event_id){
				return true;
			}else{
				return false;
			}
		});

		if(questData == null){
			Debug.LogError("Not found a quest data. quest_id=" + questParam.quest_id);
			return;
		}


		Dictionary<string,object> param = new Dictionary<string, object>();
		param.Add( PopupPause.AREA_NAME , questData.quest_name);
		param.Add( PopupPause.STAGE_NAME , stageData.name);
		param.Add( PopupPause.WAVE_MAX , stageData.wave.Count);
		param.Add( PopupPause.WAVE_COUNT , PuzzleManager.instance.DungeonProcess.CurrentWave());

		UIManager.ShowPopup( "PopupPause" , param , OnCloseMenu );

	}
	void OnCloseMenu( object data ){

		// Only a result with confirm true gives up; confirm false, no confirm key or null data all
		// unlock input.
		if( (data != null) && ((Dictionary<string, object>)data).ContainsKey( "confirm" ) ){

			if( (bool)((Dictionary<string, object>)data)["confirm"] ){
				PuzzleManager.instance.DungeonProcess.ChangeState( DungeonProcess.State.GIVE_UP );
			}else{
				PuzzleManager.instance.InputManager.UnLock();
			}

		}else{

			PuzzleManager.instance.InputManager.UnLock();
		}

	}
	public void MenuLock(){
		menuButton.SetButtonActive(false);
	}
	public void MenuUnLock(){
		// The menu stays disabled until the tutorial is done, while MenuLock disables it
		// unconditionally.
		if(!StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone)
		{
			return;
		}
		menuButton.SetButtonActive(true);
	}

	/// <summary>
	/// 宝箱獲得時に宝箱獲得数を演出付きで＋１する
	/// </summary>
	public void AddTreasu(){
		Treasu++;
        // This replaces the text the Treasu setter just wrote, adding an "x" prefix.
        treasuText.text = "x" + Treasu.ToString();
	}
	/// <summary>
	/// 敵を倒した時などのコインを足す 
	/// </summary>
	public void AddCoin(int getCoin){

		// Completing the running tween first settles coin at its old target, so the new target
		// adds to it: mid-tween from 10 to 30, AddCoin(5) jumps to 30, then tweens to 35.
		DOTween.Complete(this);
		DOTween.To(()=> Coin, x => Coin = x, coin + getCoin , 0.5f).SetId(this);
	}

	/// <summary>
	/// Gets or sets the coin.
	/// モデルを書き換えてViewを演出で同じ状態にさせるといいかんじ
	/// </summary>
	/// <value>The coin.</value>
	public int Coin{
		get{ return coin ; }
		set {
			coin = value;
            coinText.text = coin.ToString();
        }
	}
	public int Treasu{
		get{ return treasu ; }
        set {
            treasu = value;
            treasuText.text = treasu.ToString();
        }
	}
}
