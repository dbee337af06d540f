/*
 * Drives the puzzle scene. Awake copies tuning values from InspectorValues into static properties,
 * publishes itself as the static instance and collects the sibling process components. OnStart,
 * stored as m_SceneStart, then sets up fill rates, dungeon, shuffle and skill data, loads cut-in
 * resources and starts or restores the quest. Update advances the dungeon each frame; once the
 * quest ends it sets m_IsGameOver and branches to continue, give-up, recovery-failure or clear
 * handling. The continue path cycles through popups until the player pays or declines, and a
 * successful continue clears the flag so the next ending is caught.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// パズルシーンの管理用スクリプト
/// </summary>
public class PuzzleManager : SceneBase
{
    /// <summary>
    /// Set in Awake and reset to null in OnDestroy, so callers see null whenever no puzzle scene is
    /// alive.
    /// </summary>
    static PuzzleManager m_Instance = null;
    public static PuzzleManager instance { get { return m_Instance; } }

    PieceSpawner m_Spawner;
    public PieceSpawner Spawner { get { return m_Spawner; } }
    PieceProcess m_Processor;
    public PieceProcess Processor { get { return m_Processor; } }
    ComboProcess m_Combo;
    public ComboProcess ComboProcessor { get { return m_Combo; } }
    TimeProcess m_Time;
    public TimeProcess TimeProcessor { get { return m_Time; } }
    ItemProcess m_Item;
    public ItemProcess ItemProcessor { get { return m_Item; } }
    MatchProcess m_Match;
    public MatchProcess MatchProcessor { get { return m_Match; } }

    [SerializeField]
    PieceEffectManager m_effectManger;
    public PieceEffectManager EffectManager { get { return m_effectManger; } }   // 3_消えた時の演出を与える

    [SerializeField]
    LineDrawer m_lineDrawer;
    public LineDrawer LineProcessor { get { return m_lineDrawer; } }

    public PuzzleDataManager DataManager { get { return m_DataManager; } }	// 3_パズルデータ管理
    PuzzleDataManager m_DataManager;

    private DungeonProcess dungeonProcess;
    public DungeonProcess DungeonProcess { get { return dungeonProcess; } }

    public SkillProcess SkillProcess { get; set; }


    public PieceInput InputManager;

    /// <summary>
    /// Set when Update first sees the quest end, so the ending handlers start once rather than
    /// every frame; only OnSuccessContinue resets it.
    /// </summary>
    bool m_IsGameOver;

    const float TIME_END_DELAY = 1f;

    Scenes[] m_RedirectScenesByGameType = new Scenes[]{ Scenes.MAIN, Scenes.MAIN, Scenes.MAIN };

    /// <summary>
    /// These static timing and movement settings are filled in Awake from InspectorValues. Until
    /// the first PuzzleManager wakes they read as zero, and afterwards they keep the last loaded
    /// values.
    /// </summary>
    public static float DROP_TIME { get; private set; }
    public static float MOVE_TIME { get; private set; }
    public static float FADE_TIME { get; private set; }
    public static float CHECK_OFFSET { get; private set; }
    public static float DELAY_TIME { get; private set; }
    public static float MOVE_DIST { get; private set; }
    public static float DROP_SPEED { get; private set; }
    public static float CheckAutoShuffle_Time { get; private set; }

    /// <summary>
    /// マネージャを初期化
    /// </summary>
    void Awake()
    {
        // Calling OnStart only builds the iterator. Its body runs later, when m_SceneStart is
        // enumerated, by which point the component fields below have been filled.
        m_SceneStart = OnStart();

        DROP_TIME = InspectorValues.Instance.Piece_DROP_TIME;
        MOVE_TIME = InspectorValues.Instance.Piece_MOVE_TIME;
        FADE_TIME = InspectorValues.Instance.Piece_FADE_TIME;
        CHECK_OFFSET = InspectorValues.Instance.Piece_CHECK_OFFSET;
        DELAY_TIME = InspectorValues.Instance.Piece_DELAY_TIME;
        MOVE_DIST = InspectorValues.Instance.Piece_MOVE_DIST;
        DROP_SPEED = InspectorValues.Instance.Piece_DROP_SPEED;
        CheckAutoShuffle_Time = InspectorValues.Instance.CheckAutoShuffle_Time;

        m_Instance = this;

        // Every process component is looked up on this same GameObject, and GetComponent yields
        // null for any that is absent.
        m_Spawner   = GetComponent<PieceSpawner>();
        m_Processor = GetComponent<PieceProcess>();
        m_Combo     = GetComponent<ComboProcess>();
        m_Time      = GetComponent<TimeProcess>();
        m_Item      = GetComponent<ItemProcess>();
        m_Match     = GetComponent<MatchProcess>();
        m_DataManager = new PuzzleDataManager();
        dungeonProcess = GetComponent<DungeonProcess>();

        // The shuffle controller is added at runtime and shared through a static field on
        // PieceUtils, which OnDestroy clears.
        PieceUtils.ShuffleCtrl = gameObject.AddComponent<ShuffleControl>();

        this.SkillProcess = GetComponent<SkillProcess>();
    }


    IEnumerator OnStart()
    {
        UIManager.DrawShareMenu(false, true, true);
        {
            PIECE_TYPE[] fillTypes = new PIECE_TYPE[]{ PIECE_TYPE.RED, PIECE_TYPE.YELLOW, PIECE_TYPE.BLUE, PIECE_TYPE.GREEN, PIECE_TYPE.PINK };
            DataManager.SetupFillRate( fillTypes );
        }
        AudioManager.StopStream( 0 );
        //------------------------------
        // ダンジョン情報の初期化
        //------------------------------
        dungeonProcess.Init( this );
        // When dungeon initialisation reports a failed recovery, the scene is marked ready at
        // once. Shuffle creation, skill loading, respawn and quest start are then all skipped.
        if ( dungeonProcess.isRecoveryFail )
        {
            m_State = SCENE_STATE.READY;
            yield break;
        }

        PieceUtils.HideHint();

        // シャッフルコントロールの情報を 設定する
        PieceUtils.ShuffleCtrl.Create();

        //------------------------------
        // スキル情報の初期化
        //------------------------------
        this.SkillProcess.SetParam( dungeonProcess.GetHolder() );
        this.SkillProcess.SetHierarchyObj();

        // The two cut-in loads run one after the other and must both finish before the state
        // becomes READY and the quest begins.
        yield return StartCoroutine( this.SkillProcess.LoadSkillCutInResource( dungeonProcess.GetHolder() ) );

        yield return StartCoroutine( dungeonProcess.LoadBossCutinResouce() );

        Spawner.IsRespawn = true;
        m_State = SCENE_STATE.READY;

        // The restoration flag on the proxy decides whether the dungeon resumes saved progress or
        // starts fresh.
        bool isRestoration = UserDataManager.instance.Proxy.IsRestorationData;
        if ( isRestoration )
        {
            dungeonProcess.RestoreQuest();
        }
        else
        {
            dungeonProcess.StartQuest();
        }

        yield return null;
    }


    #region 終了演出
    void Update()
    {
        // UpdateProcess runs before the game-over check, so the dungeon keeps updating while
        // ending popups or coroutines are in progress.
        dungeonProcess.UpdateProcess();

        if (m_IsGameOver) { return; }

        if (dungeonProcess.isQuestEnd)
        {
            m_IsGameOver = true;

            // The checks run in order: death first, then give-up, then recovery failure. An ended
            // quest matching none of these counts as cleared.
            if (dungeonProcess.isPlayerDead)
            {
                ContinueConfirm();
            }
            else if (dungeonProcess.isGiveup)
            {
                StartCoroutine(OnGiveup());
            }
            else if (dungeonProcess.isRecoveryFail)
            {
                StartCoroutine(OnRecoveryFail());
            }
            else
            {
                StartCoroutine(OnPuzzleClear());
            }
        }
    }

    IEnumerator OnPuzzleClear()
    {
        AudioManager.StopStream( 0 );
        AudioManager.PlayEffect( AudioConstants.SE( SE.SE44_GAME_CLEAR ) );

        // Tutorial runs use a separate finish coroutine, and the code after it waits for whichever
        // one ran.
        if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone)
        {
            yield return StartCoroutine( dungeonProcess.PuzzleFinish() );
        }
        else
        {
            yield return StartCoroutine( dungeonProcess.PuzzleTutorialFinish() );
        }

        //リスタートデータの初期化
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = false;
        // Restart data is reset only after the finish coroutine has completed.
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = 0;
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.data = null;

        bool isTutorial = (!StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone);

        var puzzleFinish = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;
        var isAreaClear = puzzleFinish.is_last_stage;

        // During the tutorial the area-clear scene is never chosen, even when is_last_stage is
        // set.
        if (isTutorial) isAreaClear = false;

        //最終ステージ判定
        if (isAreaClear)
        {
            SceneDirector.instance.NextScene(Scenes.AREACLEAR, null, UIManager.TransitionType.None);
        }
        else
        {
			// The win voice is scheduled 1.5 seconds ahead while the win cut-in plays; the RESULT
			// scene loads from the cut-in's callback.
			DOVirtual.DelayedCall(1.5f,() => {
				AudioManager.PlayVoice(AudioConstants.VOICE( VOICE.PUZZLE_WIN ) );
			});
            this.SkillProcess.PlayHierarchyCutin( QUEST_CUTIN_ID.WIN, () =>
            {
                SceneDirector.instance.NextScene(Scenes.RESULT);
            } );
        }
    }

    IEnumerator OnGameLost()
    {
        AudioManager.StopStream( 0 );
        AudioManager.PlayEffect( AudioConstants.SE( SE.SE45_GAME_OVER ) );

		DOVirtual.DelayedCall(0.75f,() => {
			AudioManager.PlayVoice(AudioConstants.VOICE( VOICE.PUZZLE_LOSE ) );
		});

        // The save-clear request is sent first. The scene then waits for the API to go idle,
        // polling once a second, and for the lose cut-in callback before moving to MAIN.
        ApiDataManager.instance.RequestClearPuzzleSave();

        bool isCutinEnd =  false;
        this.SkillProcess.PlayHierarchyCutin( QUEST_CUTIN_ID.LOSE, () =>
        {
            isCutinEnd = true;
        } );

        while (ApiDataManager.instance.IsBusy)
        {
            yield return new WaitForSeconds(1.0f);
        }
        while (!isCutinEnd)
        {
            yield return new WaitForEndOfFrame();
        }
        SceneDirector.instance.NextScene(Scenes.MAIN);
    }

    IEnumerator OnGiveup()
    {
        ApiDataManager.instance.RequestClearPuzzleSave();

        while (ApiDataManager.instance.IsBusy)
        {
            yield return new WaitForSeconds(1.0f);
        }

		var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
		// FetchUserInfo is retried until it succeeds. Each pass waits out the busy state, then one
		// frame. A forced result ends the coroutine without changing scene.
		while (!packet.isSucceeded)
		{
			while (packet.isBusy)
			{ 
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForEndOfFrame();
			if (packet.isForced) { 
				yield break;
			}
			if ( !packet.isSucceeded )
			{
				packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
			}
		}

        UIManager.UpdateHeaderMenu();

        // Records the stage just given up, looked up from the start parameters with the start
        // popup turned off, before moving to QUESTLIST.
        var questParam = PuzzleDataManager.startQuestParam;
        PuzzleDataManager.questReservation = new PuzzleDataManager.QuestReservationParam(){
            isPuzzleStartPopup = false,
            mstQuestStage = StaticMonoBehaviour<MasterDataManager>.instance.GetQuestStageById(questParam.event_id, questParam.quest_id, questParam.stage_id, questParam.difficulty),
        };

        SceneDirector.instance.NextScene(Scenes.QUESTLIST);
    }

    /// <summary>
    /// 体力回復のコンティニュー失敗
    /// </summary>
    IEnumerator OnRecoveryFail()
    {
        var param = new Dictionary<string, object>();
        // Whatever the popup returns, closing it moves to START.
        UIManager.ShowPopup("PopupPuzzleStaminaRecovery", param, (System.Object data) => {
            SceneDirector.instance.NextScene(Scenes.START);
        });
        yield break;
    }

    #region コンティニュー

    /// <summary>
    /// コンティニュー確認ポップアップを表示
    /// </summary>
    void ContinueConfirm()
    {
        var param = new Dictionary<string, object>();
        // Closing the popup hands its result dictionary to OnClosePopupContinue.
        UIManager.ShowPopup( "PopupContinue", param, OnClosePopupContinue );
    }

    /// <summary>
    /// コンティニューの確認を実行
    /// </summary>
    /// <param name="data"></param>
    void OnClosePopupContinue(object data)
    {
        // A null result, or one without a confirm key, is treated the same as confirm false and
        // leads to OnGameLost.
        if( data != null
			&& ( (Dictionary<String, System.Object>)data).ContainsKey( "confirm" ) )
        {
            if ((bool)((Dictionary<String, System.Object>)data)["confirm"])
            {
                // Paid and free diamonds are added together. For example, if CONTINUE_DIA were 5,
                // then 3 paid plus 2 free would allow the continue.
                if (QuestUtility.CONTINUE_DIA <= UserDataManager.instance.Proxy.UserInfoData.diamond + UserDataManager.instance.Proxy.UserInfoData.free_diamond)
                {
                    DoContinue();
                }
                else
                {
                    NotEnoughCoin();
                }
            }
            else
            {
                StartCoroutine( OnGameLost() );
            }
		}
        else
        {
            StartCoroutine( OnGameLost() );
        }
    }

    /// <summary>
    /// 十分なダイアモンドを持たない場合
    /// </summary>
    public void NotEnoughCoin()
    {
        var param = new Dictionary<string, object>();
        // Confirm opens the diamond shop and checks the balance again when it closes, reopening
        // this popup while still short. Decline returns to the continue prompt. A null or key-less
        // result does nothing more.
        UIManager.ShowPopup("PopupShortageDiamond", param, (System.Object data) => {
            if (data != null
                && ((Dictionary<String, System.Object>)data).ContainsKey("confirm"))
            {
                if ((bool)((Dictionary<String, System.Object>)data)["confirm"])
                {
                    UIManager.OpenMenuBuyDiamond((System.Object result) => {

                        if (QuestUtility.CONTINUE_DIA <= UserDataManager.instance.Proxy.UserInfoData.diamond + UserDataManager.instance.Proxy.UserInfoData.free_diamond)
                        {
                            DoContinue();
                        }
                        else
                        {
                            NotEnoughCoin();
                        }
                    });
                }
                else
                {
                    ContinueConfirm();
                }
            }
        });
    }

    /// <summary>
    /// コンティニューを実行
    /// </summary>
    void DoContinue()
    {
        // PuzzleDataManager handles the continue request and reports back through the success or
        // failure callback.
        PuzzleDataManager.Continue(OnSuccessContinue, OnFailedContinue);
    }

    /// <summary>
    /// コンティニュー成功
    /// </summary>
    void OnSuccessContinue()
    {
        // The dungeon is reset and input unlocked before the flag is cleared, so Update can detect
        // the quest's next end.
        dungeonProcess.DoContinue();
        InputManager.UnLock();
        m_IsGameOver = false;
    }

    /// <summary>
    /// コンティニュー失敗
    /// </summary>
    void OnFailedContinue()
    {
        var param = new Dictionary<string, object>();
        param["title"] = "通信エラー";
        param["message"] = "通信に失敗しました。\n再送信しますか？";
        param["type"] = 1;

        // Confirm retries the continue request, and decline returns to the continue prompt. A null
        // or key-less result triggers nothing further.
        UIManager.ShowPopup("PopupCommon", param, (System.Object data) =>
        {
            if (data != null
                && ((Dictionary<String, System.Object>)data).ContainsKey("confirm"))
            {
                if ((bool)((Dictionary<String, System.Object>)data)["confirm"])
                {
                    DoContinue();
                }
                else
                {
                    ContinueConfirm();
                }
            }
        });
    }

    #endregion コンティニュー

    #endregion 終了演出

    private void OnDestroy()
    {
        m_Instance = null;

        // Clears the static references set in Awake, so they no longer point at this destroyed
        // scene.
        PieceUtils.ShuffleCtrl = null;
        
        // Stream channel 0 is the one stopped at scene start and on clear or loss; it is stopped
        // here only if it exists.
        if (AudioManager.GetStreamChannel(0) != null)
        {
            AudioManager.GetStreamChannel(0).Stop();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {

    }

    IEnumerator ReturnMain()
    {
        yield break;
    }

    void OnApplicationQuit()
    {

    }

    void OnApplicationPause(bool flag)
    {

    }
}
