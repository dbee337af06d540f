/*
 * Runs the result screen shown after a puzzle stage. OnStart reloads user info and characters from
 * the server, retrying until each request succeeds, and makes sure a quest list is cached. It then
 * fills the labels, builds the mission rows and sets the scene to READY. OpEffect plays the reveal
 * in sequence: coin and player exp count-ups, per-character exp items, reward items and mission
 * stars. Every step reads the same PuzzleFinish result from the user data proxy. Outside the
 * tutorial, the OK button chains optional reward popups before returning to the quest list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;

public class ResultHandler : SceneBase
{
	readonly Scenes[]	m_RedirectScenesByGameType	=	new Scenes[]
	{
		Scenes.MAIN,
		Scenes.QUESTLIST,
		Scenes.MAIN
	};
	
	[SerializeField, Header("Common")]	Text	_textArea	= null;
	[SerializeField]	Text	_textStage	= null;
	
	[SerializeField]	EffectButton	_buttonOk	= null;
	
	[SerializeField, Header("獲得コイン、次のEXP")]	Text	_textAddCoin	= null;
	[SerializeField]	Text		_textAddExp		= null;
	[SerializeField]	Text		_textLevel		= null;
	[SerializeField]	Image		_imageGaugeNextExp	= null;
	[SerializeField]	Animator	_animRankup		= null;
	[SerializeField]	Text		_textNextExp	= null;

	[SerializeField, Header("獲得経験値")]	RectTransform		_transMembers		= null;
	[SerializeField]	ItemDeckMemberExp	_itemMemberExpPrefab	= null;

	[SerializeField, Header("獲得報酬")]	RectTransform		_transRewords		= null;
	[SerializeField]	ItemReward	_itemRewardPrefab	= null;

	[SerializeField, Header("ミッション")]	RectTransform		_transMissions		= null;
	[SerializeField]	ItemMission	_itemMissionPrefab	= null;
	
	TutorialSequence	_tutorial	= null;

	MstQuestStage	_mstQuestStage	= null;

	/// <summary>
	/// Only stores the OnStart enumerator in m_SceneStart; nothing runs here.
	/// </summary>
	void Awake()
	{
		m_SceneStart	= OnStart();
	}

	IEnumerator OnStart()
	{
        // OK stays disabled until the data is loaded and any screen transition has ended.
        _buttonOk.SetButtonActive(false);

		// Tutorial mode replaces the area name with a fixed label, loads the tutorial prefab and
		// makes OnOk return early.
		var					isTutorial		= StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone == false;
		HTTPPacket			packet			= null;

		var					puzzleFinish	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;

		var					questParam		= PuzzleDataManager.startQuestParam;
		var					mstStage		= StaticMonoBehaviour<MasterDataManager>.instance.GetQuestStageById(questParam.event_id, questParam.quest_id, questParam.stage_id, questParam.difficulty);
		
		_mstQuestStage	= mstStage;
		
		var					event_id		= questParam.event_id;
		var					quest_id		= questParam.quest_id;

		// ユーザー情報取得
		packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
		// Retry loop: waits in one-second steps while the request is busy, then one frame. A
		// forced packet ends the whole coroutine, so the scene never reaches READY. Any other
		// failure sends the request again until it succeeds.
		while (packet.isSucceeded == false) {
			while (packet.isBusy == true) {
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForEndOfFrame();
			if (packet.isForced) yield break;

			if (packet.isSucceeded == false) {
				packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
			}
		}
		var userInfo	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		UIManager.UpdateHeaderMenu();

		// キャラクターリスト取得
		packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
		while (packet.isSucceeded == false) {
			while (packet.isBusy == true) {
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForEndOfFrame();
			if (packet.isForced) yield break;

			if (packet.isSucceeded == false) {
				packet	= StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
			}
		}

		// 表示の更新
		{
			var		quest	= new QuestList();
			if ( isTutorial ) {
				quest.quest_name = "チュートリアル";
			} else {
				var		questList	= StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.QUEST_LIST)	as	List<QuestList>;
				// If no quest list is cached, fetches it from the server again until the cache
				// holds one, so the lookup below has data.
				if ( questList == null ) {
					do {
						yield return StartCoroutine(QuestListScene.GetQuestListFromServer());
					} while ( ( questList = StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.QUEST_LIST) as List<QuestList> ) == null );
				}
				quest = questList.FirstOrDefault(x => x.event_id == event_id && x.quest_id == quest_id);
			}
			
			yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestUserItems());
            yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestCharacterPieceAll());
            Helper.DeleteDataFile("gamedata.json");
            StaticMonoBehaviour<ApiDataManager>.instance.UseSkipScenes	= true;
			AudioManager.PlayStream(0, AudioConstants.BGM(BGM.REUSLT));
			
			// Counters start at the pre-battle level and at zero; OpEffect animates them up from
			// these values.
			_textLevel.text				= puzzleFinish.user.before_level.ToString();
			_textAddCoin.text			= 0.ToString();
			_textAddExp.text			= 0.ToString();
			_textNextExp.text			= 0.ToString();
			_animRankup.gameObject.SetActive(false);
			
			_textArea.text				= quest.quest_name;
		}
		_textStage.text	= mstStage.name;

		// Templates are moved to the containers' parent and hidden, so they never count as
		// children. OpEffect's GetChild(i) on _transMissions depends on the mission rows being its
		// only children.
		_itemMemberExpPrefab.transform.SetParent(_transMembers.parent, false);
		_itemMemberExpPrefab.gameObject.SetActive(false);
		_itemRewardPrefab.transform.SetParent(_transMembers.parent, false);
		_itemRewardPrefab.gameObject.SetActive(false);
		_itemMissionPrefab.transform.SetParent(_transMissions.parent, false);
		_itemMissionPrefab.gameObject.SetActive(false);

		// Always three rows, in mission_id1..3 order; child index i in _transMissions matches
		// missionIds[i].
		var		missionIds	= new List<int>(){ mstStage.mission_id1, mstStage.mission_id2, mstStage.mission_id3 };
		for ( int i = 0; i < missionIds.Count; i++ ) {
			var		mstMission	= StaticMonoBehaviour<MasterDataManager>.instance.GetStageMissionById(missionIds[i]);
			
			var		prefab		= Instantiate(_itemMissionPrefab, _transMissions);
			prefab.gameObject.SetActive(true);
			prefab.Setup(mstMission, puzzleFinish.mission);
		}
		if ( isTutorial ) {
			_tutorial	= ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Result").GetComponent<TutorialSequence>();
			_tutorial.transform.SetParent(transform, false);
		}

		// READY is set before the effects start. OpEffect runs alongside, and OK is enabled once
		// the transition ends, which can be while the animations are still playing.
		m_State	= SCENE_STATE.READY;
		
		StartCoroutine(OpEffect(isTutorial, missionIds));
		yield return new WaitWhile(() => UIManager.IsTransition());
		_buttonOk.SetButtonActive(true);
	}

	IEnumerator OpEffect(bool isTutorial, List<int> missionIds)
	{
		var		puzzleFinish	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;

		// The coin count-up is not awaited; it runs for the same 1 second as the player exp.
		StartCoroutine(OpCountUp(_textAddCoin, 0, puzzleFinish.coin, 1.0f));
		var		opExpPlayer		= StartCoroutine(OpCountUpExp(1.0f));
		// Sized to the chara count; each character item's Setup returns the coroutine that
		// animates its exp.
		var		opExpCharacters	= new Coroutine[puzzleFinish.chara.Count];
		int		index			= 0;
		foreach ( var item in puzzleFinish.chara ) {
			if ( item.Value == null ) break;

			var		prefab		= Instantiate(_itemMemberExpPrefab, _transMembers);
			prefab.gameObject.SetActive(true);
			opExpCharacters[index++] = prefab.Setup(item.Value);
		}

		// All exp coroutines started together, so waiting on each in turn lasts about as long as
		// the slowest one.
		yield return opExpPlayer;
		for ( int i = 0; i < opExpCharacters.Length; i++ ) {
			yield return opExpCharacters[i];
		}

		// Rewards appear one at a time, 0.25 s apart.
		for ( int i = 0; i < puzzleFinish.reward.Count; i++ ) {
			var		prefab	= Instantiate(_itemRewardPrefab, _transRewords);
			prefab.gameObject.SetActive(true);
			prefab.Setup(puzzleFinish.reward[i]);

			yield return new WaitForSeconds(0.25f);
		}

		yield return new WaitForSeconds(1.0f);

		bool	playedSE	= false;
		// Stars play for cleared missions only, 0.25 s apart. The clear sound plays once, at the
		// first cleared mission.
		for ( int i = 0; i < missionIds.Count; i++ ) {
			var		item	= _transMissions.GetChild(i).GetComponent<ItemMission>();
			if ( item.isClear ) {
				item.PlayAnimationStar();

				if ( playedSE == false ) {
					AudioManager.PlayEffect(AudioConstants.SE(SE.SE38_MISSION_NORMAL_CLEAR), 1.0f, 128);
					playedSE	= true;
				}
			}
			yield return new WaitForSeconds(0.25f);
		}

		// The tutorial starts only after every effect has finished.
		if ( isTutorial ) {
			StartCoroutine(OpTutorial());
		}
	}

	/// <summary>
	/// Writes the value before the end check, so the last frame shows exactly v1; Clamp01 holds it
	/// there if t overshoots. Example: v0 0, v1 500, time 1 gives 250 at t = 0.5. Time does not
	/// advance while a UI transition runs.
	/// </summary>
	IEnumerator OpCountUp(Text text, int v0, int v1, float time)
	{
		float	t	= 0.0f;
		while ( true ) {
			var		v	= (int)Mathf.Lerp(v0, v1, Mathf.Clamp01(t / time));
			text.text	= v.ToString();

			while ( UIManager.IsTransition() ) yield return null;

			if ( t >= time ) {
				break;
			}

			t	+= Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Each frame, adds the interpolated exp gain to before_exp and looks up the level for that
	/// total. From this it updates the level, gauge and remaining-exp texts, so levels change
	/// mid-count.
	/// </summary>
	IEnumerator OpCountUpExp(float time)
	{
		var			puzzleFinish	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;
		var			user			= puzzleFinish.user;

		var			text			= _textAddExp;
		int			expLength		= user.after_exp - user.before_exp;
		float		t				= 0.0f;

		int			level			= user.before_level;
		int			exp				= user.before_exp;
		bool		isSe			= false;
		while ( true ) {
            var     v               = Mathf.Lerp(0, expLength, Mathf.Clamp01(t / time));
			text.text	= ((int)v).ToString();

			float		newExp			= exp + v;
			
			MasterData.ExpPlayerMaster	newExpUser		= StaticMonoBehaviour<MasterDataManager>.instance.GetExpPlayerByExpForNow((int)newExp);
			int			newLevel		= newExpUser.lv;

			// Fires on every level change across frames, so several level-ups replay the rank-up
			// sound each time.
			bool		isRankup		= level != newLevel;
			if ( isRankup ) {
				level	= newLevel;
				_animRankup.gameObject.SetActive(true);
				AudioManager.PlayEffect(AudioConstants.SE(SE.SE46_RANK_UP), 1.0f, 128);
			}

			// The next level's exp threshold; newExpUser.exp below is the current level's
			// threshold.
			int			newNextExp	= StaticMonoBehaviour<MasterDataManager>.instance.GetExpPlayerByLevel(newLevel + 1).exp;

			_textLevel.text				=	newLevel.ToString();
			var		prevNewNextExp		=	(newExpUser.exp);
			_imageGaugeNextExp.fillAmount	=	(newExp - prevNewNextExp) / (newNextExp - prevNewNextExp);
			_textNextExp.text			=	(newNextExp - prevNewNextExp - ( (int)newExp - prevNewNextExp )).ToString();

			while ( UIManager.IsTransition() ) yield return null;
			
			// The count-up sound plays once, on the first frame after any transition has finished.
			if ( isSe == false ) {
				isSe	= true;
				AudioManager.PlayEffect(AudioConstants.SE(SE.SE29_RESULT_COUNT_UP), 1.0f, 128);
			}

			if ( t >= time ) {
				break;
			}

			t	+= Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Confirms the result. A first clear shows its reward popup and, 0.5 s after it closes, the
	/// mission popup. Otherwise the mission popup opens at once.
	/// </summary>
	public void OnOk()
	{
		_buttonOk.SetButtonActive(false);

		var				isTutorial		= StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone == false;
		if ( isTutorial ) return;

		var				puzzleFinish	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;
		if ( puzzleFinish.is_first_clear) {
			AudioManager.PlayEffect(AudioConstants.SE(SE.SE39_MISSION_QUEST_COMPLETE), 1.0f, 128);
			var		param	= new Dictionary<string, object>();
			param.Add("title", "初回クリア報酬");
			param.Add("message", "報酬を受け取りました");
			param.Add("obj_kind", puzzleFinish.first_reward.obj_kind);
			param.Add("obj_id", puzzleFinish.first_reward.obj_id);
			param.Add("obj_value", puzzleFinish.first_reward.obj_value);

            UIManager.ShowPopup("PopupGetItem", param, (data) => {
				// Invoke looks the method up by its name string, so renaming
				// PopupOpenMissionComplete breaks this call.
				Invoke("PopupOpenMissionComplete", 0.5f);
			});
		} else {
			PopupOpenMissionComplete();
		}
	}

	/// <summary>
	/// Shows the mission reward popup only when a reward exists; either path ends in BackScene.
	/// </summary>
	void PopupOpenMissionComplete()
	{
		var				puzzleFinish	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;
		if ( puzzleFinish.mission.reward != null ) {
			AudioManager.PlayEffect(AudioConstants.SE(SE.SE39_MISSION_QUEST_COMPLETE), 1.0f, 128);
			var		param	= new Dictionary<string, object>();
			param.Add("title", "クエストミッション報酬");
			param.Add("message", "報酬を受け取りました");
			param.Add("obj_kind", puzzleFinish.mission.reward.obj_kind);
			param.Add("obj_id", puzzleFinish.mission.reward.obj_id);
			param.Add("obj_value", puzzleFinish.mission.reward.obj_value);

			UIManager.ShowPopup("PopupGetItem", param, (data) => {
				BackScene();
			});
		} else {
			BackScene();
		}
	}

	void BackScene()
	{
		// Passes the stage to the quest list scene, with isPuzzleStartPopup false.
		PuzzleDataManager.questReservation	= new PuzzleDataManager.QuestReservationParam(){ isPuzzleStartPopup = false, mstQuestStage = _mstQuestStage };
		SceneDirector.instance.NextScene(Scenes.QUESTLIST);
	}

	/// <summary>
	/// Runs the tutorial sequence with a callback that advances the tutorial system one step and
	/// executes it; the second argument is null.
	/// </summary>
	IEnumerator OpTutorial()
	{
		_tutorial.Execute(
			() =>
			{
				StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.StepUp().Execute();
			},
			null
		);
		yield break;
	}

	void OnTutorialEnd()
	{
	}
}
