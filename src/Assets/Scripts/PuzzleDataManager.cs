/*
 * Keeps the puzzle session's settings and counters in static fields and drives the server requests
 * that start or continue a puzzle. Instance members build per-color fill rates and per-category
 * incidence times, and constructing an instance resets the static counters. A normal start goes
 * StartPuzzle, then a start popup whose callback runs OnChangeScene, then PuzzleStart, which sends
 * the start request and a save request with status -1 in one call. On success OnPuzzleStartDone
 * calls PuzzleFirstSave, which uploads the start snapshot with status 1, and only when that
 * completes is the puzzle scene loaded. Continue stores its callbacks in static fields that
 * OnPuzzleContinue later uses and clears.
 */
using MasterData;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using DG.Tweening;

/// <summary>
/// Most state is static and shared by every instance; only the fill-rate and incidence arrays and
/// the percent properties belong to an instance, and the constructor wipes the shared counters each
/// time.
/// </summary>
public class PuzzleDataManager {
	public static ApiData.Advent AdventData { get; set; }
    public static ApiData.ContinueInfo continueInfo { get; set; }
    public static int BonusTime = 0;
	/// <summary>
	/// Has no initializer; it stays 0 until an instance is constructed, when Reset sets it to 3.
	/// </summary>
	public static float ComboAllowTime;

    public static ApiData.Intimidation IntimidationData { get; set; }

    public class QuestReservationParam
    {
        public MasterData.MstQuestStage mstQuestStage;
        /// <summary>
        /// Defaults to true, so a new reservation asks for the start popup unless the flag is
        /// cleared.
        /// </summary>
        public bool isPuzzleStartPopup = true;
    }

	//////////////////////////////////

	public int ScoreUpPercent{
		get; set;
	}
	public int CoinUpPercent{
		get; set;
	}

	/// <summary>
	/// Returns the internal array itself, so callers see later SetupFillRate changes and writes
	/// through it change this instance's rates.
	/// </summary>
	public float[] ColorRates {
		get { return m_ColorFillRate; }
	}
	/// <summary>
	/// Returns the internal array, not a copy, in the same way as ColorRates.
	/// </summary>
	public int[] Incidences {
		get { return m_CategoryIncidenceTime; }
	}

	//////////////////////////////////

	public const int AREA_BOMB_LIFE = 1;
	public const int ONE_LIFE = 1;
	public const int TWO_LIFE = 2;

	/// <summary>
	/// Static and reset to 7 by Reset; PIECE_BOARD_NUM multiplies the two, giving 49 by default.
	/// </summary>
	public static int MaxRow = 7;
	public static int MaxColumn = 7;

	public const int MINMUM_MATCH_COUNT = 3;
	public const int LINE_BOMB_MATCH_COUNT = 4;
	public const int COLOR_BOMB_MATCH_COUNT = 5;
	public const int AREA_BOMB_MATCH_COUNT = 6;
	public const int TIME_UP_PER_PIECE = 3;

	public const float SHUFFLE_START_DELAY = 0.35f;
	public const float SHUFFLE_EFFECT_TIME = 0.7f;

	public const int NORMAL_DELAY = 3;
	public const int AREA_DELAY = 2;

	/// <summary>
	/// The initializer is overwritten by Reset with secPuzzleTime from ParameterManager once an
	/// instance exists.
	/// </summary>
	public static int TotalTurn = 8;

	/// <summary>
	/// The fill rates are percentages meant to total this value.
	/// </summary>
	private const int TOTAL_FILL_RATE = 100;
    /// <summary>
    /// Subtracted from a PIECE_CATEGORY value to get an index into the four-slot incidence array,
    /// so only categories whose values are 8 to 11 map to a valid slot.
    /// </summary>
    private const int INCIDENCE_OFFSET = 8;
	private const int PIECE_COUNT_FOR_CHEST_APPEAR = 60;

	/// <summary>
	/// One slot per color, indexed by (int)PIECE_TYPE.
	/// </summary>
	private float[] m_ColorFillRate = new float[6];
	private int[] m_CategoryIncidenceTime = new int[4];

	private List<PuzzleChest> m_ChestData;
	private int m_ChestSpawn;
	private int chestRespawnCount;

    public static int PIECE_BOARD_NUM()
    {
        return MaxColumn * MaxRow;
    }

    /// <summary>
    /// Reset puts this back to BAD, and the three totals below go back to 0.
    /// </summary>
    public static GAME_STATUS GameStatus = GAME_STATUS.BAD;
    public static int Difficulty = 0;

    public static int TotalDestroyPieces = 0;
    public static int TotalMatches = 0;
    public static int TotalKills = 0;
    /// <summary>
    /// Set from stage stamina or the EX enemy list's heart count, then shown through
    /// UpdateHeaderUseHeart when the start request completes; Reset does not clear it.
    /// </summary>
    public static int NumHeart = 0;

    public static int[] GaugeMaxValue = new int[3]; /* ゲージの値を３つ分持っています */

    /// <summary>
    /// Sent as continue_count by Continue; Reset zeroes it.
    /// </summary>
    public static int ContinueTime = 0;

    public static QuestDifficulty questDifficulty = QuestDifficulty.Normal;

    /// <summary>
    /// Only a non-default game type is written here, so after a default game it still holds the
    /// last special type.
    /// </summary>
    public static GameType LastGameType = GameType.DEFAULT;
	public static QuestReservationParam questReservation = null;
	public PuzzleDataManager() {
        Reset();
	}

	/// <summary>
	/// Needs ParameterManager.instance to be ready; it leaves NumHeart, Difficulty, LastGameType,
	/// deck type and the instance arrays as they are.
	/// </summary>
	private void Reset() {
		MaxRow = 7;
		MaxColumn = 7;
		TotalTurn = ParameterManager.instance.paramPuzzle.secPuzzleTime;
		BonusTime = 0;
		ComboAllowTime = 3f;

		// All three gauge values go back to 0.
		GaugeMaxValue[0] = 0;
		GaugeMaxValue[1] = 0;
		GaugeMaxValue[2] = 0;
		
		GameStatus = GAME_STATUS.BAD;

		TotalDestroyPieces = 0;
		TotalMatches = 0;
		TotalKills = 0;

		ContinueTime = 0;
	}

	/// <summary>
	/// The base share uses integer division: 100 / 6 gives 16. With upRate 10 and a type whose
	/// index is 2, slot 2 gets 26, and the other five split 100 - 26 = 74, 14.8 each. If (int)type
	/// matches no index, all six slots get that 14.8 share. With upRate 0 or less, every slot gets
	/// 16.
	/// </summary>
	public void SetupFillRate(PIECE_TYPE type = PIECE_TYPE.NONE, float upRate = 0f) {
		int count = m_ColorFillRate.Length;
		float rate = TOTAL_FILL_RATE / count;

		if (upRate > 0) {
			float newRate = rate + upRate;
			float sabun = TOTAL_FILL_RATE - newRate;
			float newOther = sabun / (count - 1);
			for (int i = 0; i < count; i++) {
				m_ColorFillRate[i] = ((int)type == i ? newRate : newOther);
			}

		} else {
			for (int i = 0; i < count; i++) {
				m_ColorFillRate[i] = rate;
			}
		}
	}

	/// <summary>
	/// Uses float division, so three types get 33.33 each; slots not named keep their earlier
	/// values, and a type listed twice writes the same slot twice.
	/// </summary>
	public void SetupFillRate(PIECE_TYPE[] type) {
		float rate = (float)TOTAL_FILL_RATE / type.Length;
		for (int i = 0; i < type.Length; i++) {
			m_ColorFillRate[(int)type[i]] = rate;
		}
	}

	/// <summary>
	/// Stores the time in the slot for that category; a category outside the offset range fails on
	/// the array index.
	/// </summary>
	public void SetupIncidence(PIECE_CATEGORY category, int time) {
		int index = ConvertIncidenceIndex(category);
		m_CategoryIncidenceTime[index] = time;
	}

	private int ConvertIncidenceIndex(PIECE_CATEGORY category) {
		return ((int)category - INCIDENCE_OFFSET);
	}
	/// <summary>
	/// Inverse of ConvertIncidenceIndex: index 0 maps back to category value 8.
	/// </summary>
	public static PIECE_CATEGORY ConvertIncidenceToCategory(int incidence) {
		return (PIECE_CATEGORY)(incidence + INCIDENCE_OFFSET);
	}

    static int userSelectDeckType = 1;	//通常ダンジョン用PT

    /// <summary>
    /// Plain pass-through property; PuzzleStart sends its value as the request's type.
    /// </summary>
    public static int UserSelectDeckType {
        get {
            return userSelectDeckType;
        }

        set {
            userSelectDeckType = value;
        }
    }

	/// <summary>
	/// Written by the stage overload of StartPuzzle and read later by OnChangeScene, so a second
	/// StartPuzzle call before the popup callback fires replaces it.
	/// </summary>
	static GameType _gameType = GameType.DEFAULT;
	/// <summary>
	/// OnChangeScene dereferences this, so it must still be set when the start popup calls back.
	/// </summary>
	public static StageListItemData stageListItemData = null;
    public static MasterData.MasterEnemy mstEnemyByBoss = null;

    /// <summary>
    /// Starts the stage flow: if the heart check passes, it shows a start popup with the callback;
    /// if not, it shows the heart shortage chain.
    /// </summary>
    public static void StartPuzzle(GameType gameType, StageListItemData itemData)
    {
        _gameType = gameType;

        stageListItemData = itemData;
        NumHeart = itemData.stage.stamina;

        // Fetched up front but used only in the shortage branch, for diamondAll.
        var userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
        
        if (UIManager.CheckHaveUsableHeart(NumHeart)) 
        {
            var param = new Dictionary<string, object>();

            // The closure passes this same dictionary, not a new one, to OnChangeScene, which
            // reads a useTicket entry this method never sets.
            NoParameterDel callback = () => {
                OnChangeScene(param);
            };

            param["onChangeScene"] = callback;
            param["onClickClose"] = null;
            param["stageListItemData"] = stageListItemData;
            
            // DEFAULT uses the single-party start popup; every other game type uses the all-party
            // variant.
            if(gameType == GameType.DEFAULT)
                UIManager.ShowPopup("PopupPuzzleStart", param, null);
            else
                UIManager.ShowPopup("PopupPuzzleStartAllParty", param, null);
        }
        else
        {
            Dictionary<string, object> poparam = new Dictionary<string, object>() { {"num", userInfo.diamondAll}, };
            UIManager.ShowPopup ("PopupShortageHeart", poparam,
                (object data) => {
                    // The popup result must be a dictionary with confirm; on confirm, Before,
                    // After, BeforeDia, AfterDia and isNotCoin must also be present or the casts
                    // and lookups throw.
                    if(data != null &&  ((Dictionary<string, object>)data).ContainsKey("confirm") )
                    {
                        if( (bool)((Dictionary<string, object>)data)["confirm"])
                        {
                            var parameter = (Dictionary<string, object>)data;
                            var shortageparam = new Dictionary<string, object>();

                            shortageparam["Before"] = parameter["Before"];
                            shortageparam["After"] = parameter["After"];
                            shortageparam["BeforeDia"] = parameter["BeforeDia"];
                            shortageparam["AfterDia"] = parameter["AfterDia"];
                            shortageparam["isQuest"]=true;
                            // When isNotCoin is true, a diamond shortage popup is shown, which
                            // leads to the diamond shop if confirmed; otherwise the heart exchange
                            // popup opens with the before and after values.
                            if ((bool)parameter["isNotCoin"])
                            {
                                var popParam = new Dictionary<string, object>();
                                UIManager.ShowPopup("PopupShortageDiamond", popParam, (object d)=>{
                                    if(d != null &&  ((Dictionary<string, object>)d).ContainsKey("confirm") )
                                    {
                                        if( (bool)((Dictionary<string, object>)d)["confirm"])
                                        {
                                            UIManager.OpenMenuBuyDiamond(null);
                                        }
                                    }
                                }
                                );
                            }
                            else
                            {
                                UIManager.ShowPopup("PopupHeartsExchange",shortageparam,null);
                            }
                        }
                        else
                        {
                            // Even when the player declines, isNotCoin still routes to the diamond
                            // shortage popup.
                            if ((bool)((Dictionary<string, object>)data)["isNotCoin"])
                            {
                                Dictionary<string, object> popParam = new Dictionary<string, object>();
                                UIManager.ShowPopup("PopupShortageDiamond", popParam, (object d) => {
                                    if (d != null && ((Dictionary<string, object>)d).ContainsKey("confirm"))
                                    {
                                        if ((bool)((Dictionary<string, object>)d)["confirm"])
                                        {
                                            UIManager.OpenMenuBuyDiamond(null);
                                        }
                                    }
                                }
                                );
                            }
                        }
                    }
                }
            );
        }
    }

    /// <summary>
    /// Chooses between a normal start and a ticket skip, then records a special game type for the
    /// return path.
    /// </summary>
    static void OnChangeScene(Dictionary<string, object> data)
    {
        var stage = stageListItemData.stage;

        var useTicket = Helper.GetFromDic<bool>(data, "useTicket");
        // Without a ticket it calls PuzzleStart; with one it asks the server to skip the puzzle
        // and never calls PuzzleStart.
        if (!useTicket)
        {
            PuzzleStart(
              (int)_gameType, 
              stage.difficulty, 
              stage.event_id, 
              stage.quest_id, 
              stage.stage_id, 
              UserSelectDeckType
            );
        }
        else
        {
            // Set here because the skip path bypasses PuzzleStart, which otherwise fills
            // startQuestParam.
            startQuestParam = new TargetQueset{event_id = stage.event_id, difficulty = stage.difficulty , quest_id = stage.quest_id, stage_id = stage.stage_id  };
            StaticMonoBehaviour<UserDataManager>.instance.FetchPuzzleSkip(stage.event_id, stage.quest_id, stage.stage_id, stage.difficulty);
        }
        //if we are in a special assist dungeon,
        //save the gameType so we always know what dungeon
        //we are so we can go back properly on result screen
        if (_gameType != GameType.DEFAULT)
        {
            LastGameType = _gameType;
        }
    }

    /// <summary>
    /// EXダンジョン専用
    /// </summary>
    public static void StartPuzzle(GameType gameType, EnemyList enemyList) 
    {
        // Event, quest and stage ids are sent as 0 for this mode; only difficulty comes from the
        // enemy list.
        NumHeart = enemyList.heart;
        if (UIManager.CheckHaveUsableHeart(NumHeart))
        {
            // LastGameType and Difficulty are set only inside this callback, so closing the popup
            // without starting leaves them unchanged.
            NoParameterDel callback = () =>
            {
                PuzzleStart(
                    (int)gameType,
                    enemyList.difficulty,
                    0,
                    0,
                    0,
                    UserSelectDeckType
                );
                if (gameType != GameType.DEFAULT)
                {
                    LastGameType = gameType;
                }
                Difficulty = enemyList.difficulty;
            };

            Dictionary<string, object> param = new Dictionary<string, object>();
            param["onChangeScene"] = callback;
            param["onClickClose"] = null;
            param["data"] = enemyList;
            UIManager.ShowPopup("PopupPuzzleStartSE", param, null);
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param["title"] = "スタミナ不足";
            param["message"] = "スタミナが足りません\nスタミナの回復を行いますか？";
            param["type"] = 1;
            UIManager.ShowPopup("PopupCommon", param, 
                        (object data) =>
                        {
                            if (data != null && ((Dictionary<string, object>)data).ContainsKey("confirm")
                                && (bool)((Dictionary<string, object>)data)["confirm"])
                            {
                                // Opens the heart exchange popup with empty parameters, unlike the
                                // stage flow, which passes before and after values.
                                UIManager.ShowPopup("PopupHeartsExchange", new Dictionary<string, object>(), null);
                            }
                        }
            );
        }
    }

    /// <summary>
    /// Set by PuzzleStart, by the ticket path of OnChangeScene and by TutorialPuzzleStart.
    /// </summary>
    public static TargetQueset startQuestParam = null;
    
    /// <summary>
    /// Sends one locked HTTP call holding both the start request and a save request with status -1,
    /// and mirrors that status into the local PuzzleLoad.
    /// </summary>
    public static void PuzzleStart(int gameId,  int difficulty, int _eventId, int questId, int stageId,  int deckType)
    {
        // Clearing this matters because TutorialPuzzleStart treats a true flag with a positive
        // sub-step as a resume and skips the server calls.
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = false;
        if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad != null)
        {
            StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = 0;
        }
        Debug.Log("-------------------------------------------------- PuzzleDataManager.StartPuzzle(gameId : " + gameId + " / difficulty : " + difficulty + ")");
        PuzzleStartRequestParam param = APIParamBuilder.MakeRequestParam<PuzzleStartRequestParam>(API.PUZZLE_START);
        param.event_id = _eventId;
        param.difficulty = difficulty;
        param.quest_id = questId;
        param.stage_id = stageId;
        param.type = deckType;
        startQuestParam = new TargetQueset{event_id = _eventId, difficulty = difficulty , quest_id = questId, stage_id = stageId  };

        // A single table keyed by lower-cased API names carries both requests in one HTTP call.
        Hashtable data = MasterData.Utility.NewDictionary;
        data[API.PUZZLE_START.ToString().ToLower()] = param.Pack();

#region PuzzleSave

			var saveApi = API.PUZZLE_SAVE;

			var saveParams = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(saveApi);
            // saveParams.data is not assigned here, so PuzzleLoad.data takes whatever
            // MakeRequestParam set up.
            saveParams.status = -1;
            if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad != null)
            {
                StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = saveParams.status;
                StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.data = saveParams.data;
            }

			data[saveApi.ToString().ToLower()] = saveParams.Pack();
#endregion

        OnHTTPRequestEvent onComplete = (OnHTTPRequestEvent)OnPuzzleStartDone;


        HTTP.Request(
            data,
            null,
            onComplete,
            doLock: true
        );
    }

    /// <summary>
    /// Popups are force-hidden whatever the outcome; on failure nothing else happens and the scene
    /// does not change.
    /// </summary>
    static void OnPuzzleStartDone(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        UIManager.ForceHidePopup ();
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            PuzzleStartResponseParam param = APIParamBuilder.MakeResponseParam<PuzzleStartResponseParam>(API.PUZZLE_START);
            param.Unpack((string)packet.response);
            // Keeps the device awake for the puzzle and stops audio stream 0 before the first save
            // is sent.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            AudioManager.StopStream(0);
            UIManager.UpdateHeaderUseHeart(NumHeart);
            PuzzleFirstSave ();
        }
    }

    /// <summary>
    /// Runs only while the tutorial is not done; a resume goes straight to the puzzle scene,
    /// otherwise it sends the tutorial start request paired with a status -1 save.
    /// </summary>
    public static void TutorialPuzzleStart()
    {
        var isTutQuest = !StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone;
        if (!isTutQuest)
        {
            Debug.Log("チュートリアルではないのに、チュートリアルQuestに進行した");
            return;
        }
        var subTutStep = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep;
        bool restore = StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData;
        
        //復帰 
        if (restore && subTutStep > 0)
        {
            AudioManager.StopStream(0);
            SceneDirector.instance.NextScene(
                Scenes.PUZZLEGAME
            );
            return;
        }

        //復帰じゃない
        var api = API.PUZZLE_START_TUTORIAL;
        // Setting the sub-step before the request means a later restoration with this flag takes
        // the resume path.
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep = 1;
        // The tutorial always targets quest 1, stage 1, with event 0 and difficulty 0.
        startQuestParam = new TargetQueset{event_id = 0, difficulty = 0 , quest_id = 1, stage_id = 1  };

        Hashtable data = MasterData.Utility.NewDictionary;
        // The tutorial start request carries an empty payload.
        data[api.ToString().ToLower()] = MasterData.Utility.NewDictionary;
            #region PuzzleSave

			var saveApi = API.PUZZLE_SAVE;

			var saveParams = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(saveApi);
            saveParams.status = -1;
            // Unlike PuzzleStart, there is no null check here, so PuzzleLoad must already exist.
            StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = saveParams.status;
            StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.data = saveParams.data;

			data[saveApi.ToString().ToLower()] = saveParams.Pack();
            #endregion

        OnHTTPRequestEvent onComplete = (OnHTTPRequestEvent)OnTutorialPuzzleStartDone;

        HTTP.Request(
            data,
            null,
            onComplete,
            doLock: true
        );
    }

    /// <summary>
    /// Mirrors OnPuzzleStartDone but neither hides popups nor updates the heart header;
    /// OnPuzzleFirstSave hides them later.
    /// </summary>
    static void OnTutorialPuzzleStartDone(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var api = API.PUZZLE_START_TUTORIAL;
            PuzzleStartTutorialResponseParam param = APIParamBuilder.MakeResponseParam<PuzzleStartTutorialResponseParam>(api);
            param.Unpack((string)packet.response);
            Screen.sleepTimeout = SleepTimeout.NeverSleep ;
            AudioManager.StopStream(0);
            PuzzleFirstSave();
        }
    }

    /// <summary>
    /// Marks the session status 1 locally before the request returns, then uploads puzzleStartData
    /// packed as JSON under "puzzle_save_data". It needs PuzzleLoad and puzzleStartData to be
    /// non-null, and it sends without a lock.
    /// </summary>
    private static void PuzzleFirstSave()
    {
        var saveApi = API.PUZZLE_SAVE;
        var saveParams = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(saveApi);
        saveParams.status = 1;
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = saveParams.status;

        PuzzleSaveData data = StaticMonoBehaviour<UserDataManager>.instance.Proxy.puzzleStartData;
        Hashtable param = MasterData.Utility.NewDictionary;
        param["PUZZLE_SAVE_DATA".ToLower()] = data.Pack();
        saveParams.data = MiniJSON.Json.Serialize(param);
        Hashtable allParam = MasterData.Utility.NewDictionary;
        allParam[saveApi.ToString().ToLower()] = saveParams.Pack();

        HTTP.Request(
           allParam,
           null,
           (OnHTTPRequestEvent)OnPuzzleFirstSave,
           doLock: false
       );
    }

    /// <summary>
    /// The puzzle scene loads only after this save completes; on failure popups are hidden and the
    /// player stays where they are.
    /// </summary>
    static void OnPuzzleFirstSave(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        UIManager.ForceHidePopup();
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            
            SceneDirector.instance.NextScene(
                Scenes.PUZZLEGAME
            );
        }
    }

    /// <summary>
    /// 復活API
    /// </summary>
    public static void Continue(System.Action cb, System.Action cb_cancel)
    {
        PuzzleContinueRequestParam param = APIParamBuilder.MakeRequestParam<PuzzleContinueRequestParam>(API.PUZZLE_CONTINUE);
        param.continue_count = ContinueTime;
        param.timestamp = MasterData.Utility.ConvertToUnixTime(System.DateTime.UtcNow).ToString();
        Hashtable data = MasterData.Utility.NewDictionary;
        data[API.PUZZLE_CONTINUE.ToString().ToLower()] = param.Pack();

        OnHTTPRequestEvent onComplete = (OnHTTPRequestEvent)OnPuzzleContinue;

        m_OnContinue = cb;
        m_OnContinueCancel = cb_cancel;

        HTTP.Request(
            data,
            null,
            onComplete,
            doLock: true
        );
    }

	/// <summary>
	/// Held statically because the HTTP callback takes no context; OnPuzzleContinue reads them.
	/// </summary>
	static System.Action m_OnContinue = null;
    static System.Action m_OnContinueCancel = null;

    /// <summary>
    /// 復活API
    /// </summary>
    static void OnPuzzleContinue(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            PuzzleContinueResponseParam param = APIParamBuilder.MakeResponseParam<PuzzleContinueResponseParam>(API.PUZZLE_CONTINUE);
            param.Unpack((string)packet.response);

            if (m_OnContinue != null)
            {
                m_OnContinue();
            }
            m_OnContinue = null;
        }
        else
        {
            if (m_OnContinueCancel != null)
            {
                m_OnContinueCancel();
            }
            m_OnContinueCancel = null;
        }
    }

    /// <summary>
    /// questDifficulty starts at Normal; Hard is value 1.
    /// </summary>
    public enum QuestDifficulty
    {
        Normal = 0,
        Hard = 1,
    }

}
