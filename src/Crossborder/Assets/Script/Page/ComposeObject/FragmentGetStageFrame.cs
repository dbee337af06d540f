/*
 * Configures one entry in the fragment drop list with a stage title and either an unlock button,
 * which reserves that stage and moves to the quest list scene, or a lock button, which shows a
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;

public class FragmentGetStageFrame : MonoBehaviour
{
	[SerializeField] Text textTitle = null;
	[SerializeField] EffectButton buttonUnlock = null;
	[SerializeField] EffectButton buttonlock = null;

	MstQuestStage paramStage = null;

	public void Setup(MasterData.MstQuestStage _paramStage, bool isUnlock)
	{
		paramStage = _paramStage;

		// Event IDs of 100 or above are labelled as events; difficulty 1 adds HARD and a line
		// break.
		string questType = paramStage.event_id >= 100 ? "イベント" : "クエスト";
		string difficulty = paramStage.difficulty == 1 ? "HARD" : string.Empty;
		string difficultyEnter = paramStage.difficulty == 1 ? "\n" : string.Empty;

		// With event 5, difficulty 1, quest 3 and stage 2, the title is "クエストHARD3-2で", a line
		// break, then "ドロップ可能".
		textTitle.text = string.Format("{0}{1}{2}-{3}で{4}ドロップ可能", questType, difficulty, paramStage.quest_id, paramStage.stage_id, difficultyEnter);

		buttonUnlock.gameObject.SetActive(isUnlock);
		buttonlock.gameObject.SetActive(isUnlock == false);

		buttonUnlock.OnClickWhenEffectOver = () =>
		{
			// The quest list scene reads this reservation to open the chosen stage.
			PuzzleDataManager.questReservation = new PuzzleDataManager.QuestReservationParam
			{
				mstQuestStage = paramStage,
			};
			SceneDirector.instance.NextScene(Scenes.QUESTLIST, null);
		};

		buttonlock.OnClickWhenEffectOver = () =>
		{
			var purpose = new Dictionary<string, object>();
			purpose["text"] = "まだ解放されていないクエストです。\nクエストを進めて解放しましょう。";
			UIManager.ShowPopup("PopupBasicText", purpose);
		};
	}
}
