/*
 * Runs one quest battle. Init copies the puzzle subsystems from a PuzzleManager and rebuilds the
 * enemy waves, heroes, drop list, logs and starting board from a save snapshot, which is either
 * fresh start data or a server restoration load. It then registers named battle states in a
 * StateMachine, swapping in tutorial variants while the tutorial is unfinished. StartQuest or
 * RestoreQuest picks the first state, and UpdateProcess must then be called every frame to tick
 * the states and turn the outer State into the public end flags. Save and UpdateSaveData write
 * progress back into the shared saveData and send it to the server, while the finish coroutines
 * poll server requests until they end. Init must run before any other member, since the holders,
 * logs and saveData are only set there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DungeonProcess : MonoBehaviour
{
    /// <summary>
    /// Outer result of the battle, separate from the named StateMachine states; any value other
    /// than IDLE makes UpdateProcess raise isQuestEnd and lock shuffling.
    /// </summary>
    public enum State
    {
        IDLE,
        CLEAR,
        PLAYER_DEAD,
        GIVE_UP,
        RECOVERY_FAIL,
    }

    /// <summary>
    /// Cloned once per saved wave under transEnemyHolder by CreateAndAddEnemyHolder.
    /// </summary>
    [SerializeField]
    private QuestEnemyHolder enemyHolderPrefab;
    [SerializeField]
    private RectTransform transEnemyHolder;

    public BoardDarkness boardDarkness;
    public PlayerImpatientBlink playerImpatientBlink;
    public BackImageController backImageController;
    public QuestPuzzleHeader puzzleHeader;
    public QuestTreasureSpown treasureSpown;
    public TransformShake bordShake;
    public RectTransform gameCanvas;

    /// <summary>
    /// Copied from the PuzzleManager in Init and null until then; the read-only properties below
    /// only expose these references.
    /// </summary>
    PieceInput input;
    ComboProcess comboProcess;
    MatchProcess matchProcess;
    TimeProcess timeProcess;
    PieceProcess pieceProcess;
    PieceSpawner pieceSpawner;
    SkillProcess cutinProcess;
    BattlePerformerManager perPlayerManager;
    BattlePerformerManager perEnemyManager;

    public PieceInput Input { get { return input; } }
    public ComboProcess ComboProcess { get { return comboProcess; } }
    public MatchProcess MatchProcess { get { return matchProcess; } }
    public TimeProcess TimeProcess { get { return timeProcess; } }
    public PieceProcess PieceProcess { get { return pieceProcess; } }
    public PieceSpawner PieceSpawner { get { return pieceSpawner; } }
    public SkillProcess CutinProcess { get { return cutinProcess; } }
    public BattlePerformerManager PerPlayerManager { get { return perPlayerManager; } }
    public BattlePerformerManager PerEnemyManager { get { return perEnemyManager; } }

    /// <summary>
    /// Public end flags read by outside callers; UpdateProcess raises them from the State, and only
    /// DoContinue lowers isQuestEnd and isPlayerDead again.
    /// </summary>
    public bool isQuestEnd;
    public bool isPlayerDead;
    /// <summary>
    /// Chooses where DoContinue resumes and whether Save advances the saved wave index.
    /// </summary>
    public bool isEnemyDeadWave;
    public bool isGiveup;
    public bool isRecoveryFail;

    public StateMachine StateMachine { get; private set; }
    public int WaveIndex { get; private set; }
    public int TurnCount { get; private set; }
    public QuestLog QuestLog { get; private set; }
    public PuzzleLog PuzzleLog { get; private set; }

    int turnUser;

    /// <summary>
    /// Written only through ChangeState and read by UpdateProcess on every frame.
    /// </summary>
    [SerializeField]
    State state;
    /// <summary>
    /// One holder per distinct wave_index in the save, in order of each wave's first appearance,
    /// but indexed by wave number elsewhere, so the save must list waves from 0 upward with no
    /// gaps.
    /// </summary>
    List<QuestEnemyHolder> qHolder;
    /// <summary>
    /// The only enemy holder kept active; SetWaveEnemyData hides the old one before showing the
    /// next.
    /// </summary>
    QuestEnemyHolder currnetHolder;

    [SerializeField]
    QuestHeroHolder heroHolder;

    [SerializeField]
    StandCutinHoder standCutinHolder;

    [SerializeField]
    HitEffectFactory hitEffectFactory;
    [SerializeField]
    AttackEffectFactory attackEffectFactory;

    /// <summary>
    /// Wave and position pairs of enemies saved with is_drop, which is how IsDropEnemy decides
    /// whether an enemy carries treasure.
    /// </summary>
    List<WaveDropTrace> stageDrop;

    /// <summary>
    /// Shared snapshot that UpdateSaveData changes in place before each Save request.
    /// </summary>
    public PuzzleSaveData saveData;

    public void Init(PuzzleManager manager)
    {
        input = manager.InputManager;
        comboProcess = manager.ComboProcessor;
        matchProcess = manager.MatchProcessor;
        timeProcess = manager.TimeProcessor;
        pieceProcess = manager.Processor;
        pieceSpawner = manager.Spawner;
        cutinProcess = manager.SkillProcess;
        // Each Init call adds two more components to this GameObject, one exposed for the hero
        // side and one for the enemy side.
        perPlayerManager = gameObject.AddComponent<BattlePerformerManager>();
        perEnemyManager = gameObject.AddComponent<BattlePerformerManager>();


        StateMachine = new StateMachine();
        WaveIndex = 0;
        TurnCount = 0;
        state = State.IDLE;

        turnUser = 0;


        // Input is locked before any state runs, so no pieces move during setup.
        input.Lock();

        QuestUtility.WaveNumSet();

        // Fresh starts take their logs from the proxy as they stand; the restoration branch below
        // rebuilds them from the loaded save instead.
        if (!StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData)
        {
            saveData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.puzzleStartData;

            // Drops and enemies must be restored before the treasure count, which reads both
            // stageDrop and qHolder.
            RestorationQuestDrop();
            RestorationEnemy();
            RestorationPlayer();

            WaveIndex = saveData.wave_index;
            // Counts defeated drop enemies in waves 0 through WaveIndex; for example, with
            // WaveIndex 1, wave 0 holding two dead enemies of which one drops, and wave 1 holding
            // one dead dropper, treasu becomes 2.
            int treasu = 0;
            for (int i = 0; i <= WaveIndex; i++)
            {
                IEnumerable<QuestEnemyIcon> defeatedEnemies = qHolder[i].icons.Where(e => e.IsHPZero());

                foreach (var icon in defeatedEnemies)
                {
                    if (IsDropEnemy(icon.positionIndex, i))
                    {
                        treasu++;
                    }
                }
            }
            puzzleHeader.Treasu = treasu;


            // Sums coins from dead enemies in every wave, not only up to WaveIndex; two dead
            // enemies worth 10 and 5 give a total of 15.
            puzzleHeader.Coin = qHolder.Sum(hol => hol.icons.Where(em => em.IsHPZero()).Sum(em => em.baseParam.coin));

            QuestLog = StaticMonoBehaviour<UserDataManager>.instance.Proxy.QuestLog;
            PuzzleLog = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLog;
            TurnCount = saveData.turn_count;
            comboProcess.Max = PuzzleLog.MaxCombo;

            // The spawner starts from the saved board rather than a new random one.
            pieceSpawner.startPieces = saveData.piece_type_list;
            pieceSpawner.startPieceCategory = saveData.piece_category_list;
        }
        else
        {
            var load = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad;

            // A missing load, or one that needs stamina compensation, ends Init at this point: no
            // states are registered and no wave holder is made current, so only the end flags are
            // meaningful afterwards.
            if (load == null || load.IsStaminaCompensation())
            {
                //復元失敗
                //ステージをあきらめてもらう
                //抜けて
                isRecoveryFail = true;
                ChangeState(State.RECOVERY_FAIL);

                return;
            }

            saveData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.puzzleSataData;

            RestorationQuestDrop();
            RestorationEnemy();
            RestorationPlayer();

            WaveIndex = saveData.wave_index;
            int treasu = 0;
            for (int i = 0; i <= WaveIndex; i++)
            {
                IEnumerable<QuestEnemyIcon> defeatedEnemies = qHolder[i].icons.Where(e => e.IsHPZero());

                foreach (var icon in defeatedEnemies)
                {
                    if (IsDropEnemy(icon.positionIndex, i))
                    {
                        treasu++;
                    }
                }
            }
            puzzleHeader.Treasu = treasu;
            puzzleHeader.Coin = qHolder.Sum(hol => hol.icons.Where(em => em.IsHPZero()).Sum(em => em.baseParam.coin));
            // Logs are rebuilt from the loaded snapshot, unlike the proxy copies used on a fresh
            // start.
            QuestLog = new QuestLog(saveData);
            PuzzleLog = new PuzzleLog(saveData);
            TurnCount = saveData.turn_count;
            comboProcess.Max = PuzzleLog.MaxCombo;

            pieceSpawner.startPieces = saveData.piece_type_list;
            pieceSpawner.startPieceCategory = saveData.piece_category_list;

            //level upの設定
            var query = new TargetQueset()
            {
                event_id = QuestLog.event_id,
                difficulty = QuestLog.difficulty,
                quest_id = QuestLog.quest_id,
                stage_id = QuestLog.stage_id
            };
            // Only the restoration path sets this quest identity here, taken from the rebuilt
            // QuestLog.
            PuzzleDataManager.startQuestParam = query;
        }

        // Needs qHolder to hold at least WaveIndex + 1 waves, otherwise the list index throws.
        SetWaveEnemyData(WaveIndex);

        heroHolder.AllActive();

        // Clicks and the menu start locked; the states are left to release them.
        currnetHolder.ClickLock = true;
        heroHolder.ClickLock = true;
        puzzleHeader.MenuLock();

        // These keys are the names later passed to StateMachine.Chenge.
        StateMachine.Add("restore", new QuestRestore(this));
        StateMachine.Add("opening", new QuestOpening(this));
        StateMachine.Add("waveStart", new QuestWaveStart(this));
        StateMachine.Add("acceptPuzzle", new QuestAcceptPuzzle(this));
        StateMachine.Add("comboWait", new QuestComboWait(this));
        StateMachine.Add("playerCompute", new QuestPlayerCompute(this));
        StateMachine.Add("playerPerformance", new QuestPlayerPerformance(this));
        StateMachine.Add("skillPerformance", new QuestSkillPerformance(this));

        // Tutorial and normal variants share the same keys, so callers of Chenge need not know
        // which set is active; the choice is fixed for the life of this Init.
        if (IsTutorial())
        {
            StateMachine.Add("waveFirstStart", new QuestWaveFirstStart_Tutorial(this));
            StateMachine.Add("inputWait", new QuestInputWait_Tutorial(this));
            StateMachine.Add("enemyCompute", new QuestEnemyCompute_Tutorial(this));
            StateMachine.Add("enemyPerformance", new QuestEnemyPerformance_Tutorial(this));
            StateMachine.Add("waveEnd", new QuestWaveEnd_Tutorial(this));
            StateMachine.Add("skillMenuWait", new QuestSkillMenuWait_Tutorial(this));
        }
        else
        {
            StateMachine.Add("waveFirstStart", new QuestWaveFirstStart(this));
            StateMachine.Add("inputWait", new QuestInputWait(this));
            StateMachine.Add("enemyCompute", new QuestEnemyCompute(this));
            StateMachine.Add("enemyPerformance", new QuestEnemyPerformance(this));
            StateMachine.Add("waveEnd", new QuestWaveEnd(this));
            StateMachine.Add("skillMenuWait", new QuestSkillMenuWait(this));
        }
    }

    //リクエストでQuestListから起動したとき
    public void StartQuest()
    {
        // Resets the stand cut-in positions, then enters the opening state; used when the quest is
        // started from the quest list.
        heroHolder.RestStandCutinPosition();
          StateMachine.Chenge("opening");
    }

    //リクエストで復帰時
    public void RestoreQuest()
    {
        // Same reset as StartQuest, but enters the restore state; used when resuming a saved
        // quest.
        heroHolder.RestStandCutinPosition();
        StateMachine.Chenge("restore");
    }

    /// <summary>
    /// Revives the party at full HP and resumes the battle. It clears the end flags, re-enables
    /// shuffling, heals and shows the heal effect on each hero, picks the BGM by wave, and resets
    /// State to IDLE so UpdateProcess stops forcing the end flags.
    /// </summary>
    public void DoContinue()
    {
        //今はただ戦闘を再開する
        isQuestEnd = false;
        isPlayerDead = false;
        //コンティニュー後だけパズルの進行削除を解除する
        PieceUtils.ShuffleCtrl.IsLock = false;
        heroHolder.Heel(heroHolder.GetMaxHp());
        heroHolder.HeelPerformance(heroHolder.GetMaxHp());
        // isComputeState false keeps the saved wave unchanged, and isSkipNoNetwork false sends the
        // request even when the device reports no connection.
        Save(false, false);

        for (int i = 0; i < heroHolder.icons.Count; i++)
        {
            var heroIcon = heroHolder.icons[i];
            HitFactory().CreateHeelEffect(heroIcon.ThisTrans);
        }

        if (IsFinalWave())
        {
            AudioManager.PlayStream(0, AudioConstants.BGM(BGM.AREA_BOSS));
        }
        else
        {
            AudioManager.PlayStream(0, AudioConstants.BGM(BGM.PUZZLE));
        }

        // If the current wave's enemies are already dead the battle resumes at waveEnd; otherwise
        // it restarts the wave at waveStart.
        if (isEnemyDeadWave)
        {
            ChangeState(State.IDLE);
            StateMachine.Chenge("waveEnd");
        }
        else
        {
            ChangeState(State.IDLE);
            StateMachine.Chenge("waveStart");
        }
    }

    /// <summary>
    /// Rebuilds stageDrop from every saved enemy flagged is_drop, across all waves.
    /// </summary>
    void RestorationQuestDrop()
    {
        stageDrop = new List<WaveDropTrace>();
        var saveEnemyList = saveData.charaSaveDataList.enemy_list_data;

        foreach (var enemy in saveEnemyList)
        {
            if (enemy.is_drop)
            {
                stageDrop.Add(new WaveDropTrace()
                {
                    waveIndex = enemy.wave_index,
                    positionId = enemy.position_index
                });
            }
        }
    }

    /// <summary>
    /// Groups saved enemies by wave_index into a new holder per wave, then creates each wave's
    /// icons from the highest position_index down. FindEnemyActor indexes by list order, not by
    /// position_index.
    /// </summary>
    void RestorationEnemy()
    {
        qHolder = new List<QuestEnemyHolder>();
        var saveEnemyList = saveData.charaSaveDataList.enemy_list_data;

        var query = saveEnemyList.GroupBy(i => i.wave_index);

        foreach (var wave in query)
        {
            var waveHolder = CreateAndAddEnemyHolder();

            foreach (var waveEnemySave in wave.OrderByDescending(k => k.position_index))
            {
                var eIcon = waveHolder.CreateAndAdd();
                eIcon.gameObject.SetActive(true);

                var masterParam = StaticMonoBehaviour<MasterDataManager>.instance.GetEnemyById(waveEnemySave.master_id);
                // Master values are applied first, and SetRestorationParam then overrides them
                // with the saved state, so this order matters.
                eIcon.SetParam(masterParam, waveEnemySave.position_index, waveEnemySave.is_boss);

                //保存データより復帰用のパラメータの変更
                eIcon.SetRestorationParam(waveEnemySave);
            }
        }
    }

    void RestorationPlayer()
    {
        var saveCharaList = saveData.charaSaveDataList.chara_list_data;
        int playerCount = saveCharaList.Count;

        foreach (var playerSave in saveCharaList)
        {
            var masterParam = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(playerSave.master_id);
			var userParam = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId (playerSave.master_id);
			// A character the user does not own gets a UserCharacter built from master data, so a
			// null lookup never reaches SetParam.
			userParam = userParam ?? new ApiData.UserCharacter (masterParam);
            var icon = heroHolder.CreateAndAdd();
            icon.gameObject.SetActive(true);
            icon.SetParam(userParam, masterParam, playerSave.position_index);
            icon.SetRestorationParam(playerSave);
        }

        // Assumes heroHolder held no icons before this call, so that indices 0 to playerCount - 1
        // are exactly the heroes just created.
        for (int i = 0; i < playerCount; i++)
        {
            var icon = heroHolder.icons[i];

            var attackCutIn = standCutinHolder.CreateStandCutin(icon.ThisTrans.position);
            attackCutIn.LoadSprite(icon.baseCharaParam.id);

            icon.attackCutIn = attackCutIn;
        }


        heroHolder.ComputeHp();
        // ComputeHp runs first, and the current HP is then overwritten with the saved value.
        heroHolder.hp = saveData.player_hp;
        heroHolder.ShowHolder(true);
        heroHolder.UpdateUI();
    }

    /// <summary>
    /// Preloads the boss alert image for the boss in the last wave holder. It stops quietly if
    /// there is no cut-in, no wave or no boss, and otherwise waits frame by frame until the image
    /// reports IsLoadOK.
    /// </summary>
    public IEnumerator LoadBossCutinResouce()
    {
        //頭さげバージョン
        var cutin = cutinProcess.GetHierarchyCutin(QUEST_CUTIN_ID.BOSS_ALERT);

        if (cutin == null)
        {
            yield break;
        }

        var last = qHolder.LastOrDefault();

        if (last == null)
        {
            yield break;
        }

        var icon = last.icons.Find(e => e.IsBoss);

        if (icon == null)
        {
            yield break;
        }

        var loadCutin = cutin.gameObject.GetComponent<BossAlertImageChange>();

        loadCutin.LoadImage(icon.baseParam.chara_id);

        while (!loadCutin.IsLoadOK)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Ticks the named state first and then maps the outer State to the flags; the flags are
    /// rewritten on every frame while an end state holds.
    /// </summary>
    public void UpdateProcess()
    {
        StateMachine.Update();

        switch (state)
        {
            case State.CLEAR:
                isQuestEnd = true;
                PieceUtils.ShuffleCtrl.IsLock = true;
                break;
            case State.PLAYER_DEAD:
                isQuestEnd = true;
                PieceUtils.ShuffleCtrl.IsLock = true;
                break;
            case State.GIVE_UP:
                isQuestEnd = true;
                isGiveup = true;
                PieceUtils.ShuffleCtrl.IsLock = true;
                break;
            case State.RECOVERY_FAIL:
                isQuestEnd = true;
                isRecoveryFail = true;
                PieceUtils.ShuffleCtrl.IsLock = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Indexes heroes by list position; an id outside the list throws.
    /// </summary>
    public QuestHeroIcon GetIcon(int id)
    {
        return heroHolder.icons[id];
    }

    public void ChangeState(State innerState)
    {
        state = innerState;
    }

    public int CurrentWave()
    {
        return WaveIndex;
    }

    /// <summary>
    /// Wave indices start at 0, so with MaxNowWave 3 wave 2 is the final one; any larger index also
    /// counts as final.
    /// </summary>
    public bool IsFinalWave(int wave)
    {
        return QuestUtility.MaxNowWave - 1 <= wave;
    }

    public bool IsFinalWave()
    {
        return QuestUtility.MaxNowWave - 1 <= WaveIndex;
    }

    public QuestEnemyHolder GetWaveEnemyData(int wave)
    {
        return qHolder[wave];
    }

    /// <summary>
    /// Hides the previous holder, if there is one, before showing the requested wave.
    /// </summary>
    public void SetWaveEnemyData(int wave)
    {
        if (currnetHolder != null)
        {
            currnetHolder.gameObject.SetActive(false);
        }

        currnetHolder = GetWaveEnemyData(wave);
        currnetHolder.gameObject.SetActive(true);
    }

    /// <summary>
    /// The index is not clamped here; the assert only reports an overshoot, and in Unity it is
    /// active only in builds with assertions enabled.
    /// </summary>
    public void AddWaveCount()
    {
        ++WaveIndex;
        Debug.Assert(WaveIndex <= QuestUtility.MaxNowWave - 1, "最大Wave数を超えています: " + (WaveIndex + 1));
    }

    public void AddTurnCount()
    {
        ++TurnCount;
    }

    /// <summary>
    /// Same test as the overload below, but using the current WaveIndex.
    /// </summary>
    public bool IsDropEnemy(int posIndex)
    {
        return stageDrop.Exists(e => e.positionId == posIndex && e.waveIndex == WaveIndex);
    }

    public bool IsDropEnemy(int posIndex, int waveCount)
    {
        return stageDrop.Exists(e => e.positionId == posIndex && e.waveIndex == waveCount);
    }

    /// <summary>
    /// The prefab is deactivated before cloning, so each clone starts inactive until
    /// SetWaveEnemyData shows it.
    /// </summary>
    QuestEnemyHolder CreateAndAddEnemyHolder()
    {
        enemyHolderPrefab.gameObject.SetActive(false);
        var enemyHolder = Instantiate(enemyHolderPrefab, transEnemyHolder);
        qHolder.Add(enemyHolder);

        return enemyHolder;
    }

    /// <summary>
    /// Returns the first living enemy in list order, or null when all are dead.
    /// </summary>
    QuestEnemyIcon FindFirstLiveEnemy()
    {
        return currnetHolder.icons.Find(eIcon => !eIcon.IsHPZero());
    }

    public QuestEnemyIcon FindEnemyActor(int id)
    {
        return currnetHolder.icons[id];
    }

    public QuestHeroIcon FindPositionHero(int id)
    {

        return heroHolder.icons[id];
    }

    public QuestHeroHolder GetHolder()
    {
        return heroHolder;
    }

    public QuestEnemyHolder GetEnemyHolder()
    {
        return currnetHolder;
    }

    /// <summary>
    /// Prefers the clicked enemy, falling back to the first living one when nothing is clicked or
    /// the click target is dead; the result is null if the whole wave is dead.
    /// </summary>
    public QuestEnemyIcon GetEnemyTarget()
    {
        var target = currnetHolder.ClickTarget;

        if (target == null)
        {
            target = FindFirstLiveEnemy();
        }
        else if (target.IsHPZero())
        {
            target = FindFirstLiveEnemy();
        }

        return target;
    }

    public HitEffectFactory HitFactory()
    {
        return hitEffectFactory;
    }

    public AttackEffectFactory AttackEffFactory()
    {
        return attackEffectFactory;
    }

    /// <summary>
    /// Sends the finish request and keeps retrying until it succeeds. While a request is busy it
    /// checks once per second, then waits a frame; a forced result ends the coroutine without
    /// fetching the stage clear list, and any other failure issues a new request.
    /// </summary>
    public IEnumerator PuzzleFinish()
    {

        var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchPuzzleFinish(PuzzleLog, QuestLog, TurnCount, heroHolder.hp, heroHolder.GetMaxHp());
        while (!packet.isSucceeded)
        {
            // まずは通信中の処理
            while (packet.isBusy)
            {
                // 通信中は一時停止 (-_-*)zzz
                yield return new WaitForSeconds(1f);
            }

            // フレーム経過して関数を抜ける
            yield return new WaitForEndOfFrame();

            // 強制終了
            if (packet.isForced)
            {
                yield break;
            }

            // 万が一の失敗
            if (!packet.isSucceeded)
            {
                packet = StaticMonoBehaviour<UserDataManager>.instance.FetchPuzzleFinish(PuzzleLog, QuestLog, TurnCount, heroHolder.hp, heroHolder.GetMaxHp());
            }
        }

        yield return StartCoroutine(ConnectServerStageClearList());
    }

    /// <summary>
    /// Same retry loop as PuzzleFinish using the tutorial request; on success it advances and
    /// executes the tutorial step, then waits until ApiDataManager is idle.
    /// </summary>
    public IEnumerator PuzzleTutorialFinish()
    {

        var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchPuzzleFinishTutorial(PuzzleLog, QuestLog, TurnCount, heroHolder.hp, heroHolder.GetMaxHp());
        while (!packet.isSucceeded)
        {
            // まずは通信中の処理
            while (packet.isBusy)
            {
                // 通信中は一時停止 (-_-*)zzz
                yield return new WaitForSeconds(1f);
            }

            // フレーム経過して関数を抜ける
            yield return new WaitForEndOfFrame();

            // 強制終了
            if (packet.isForced)
            {
                yield break;
            }

            // 万が一の失敗
            if (!packet.isSucceeded)
            {
                packet = StaticMonoBehaviour<UserDataManager>.instance.FetchPuzzleFinishTutorial(PuzzleLog, QuestLog, TurnCount, heroHolder.hp, heroHolder.GetMaxHp());
            }
        }

        StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.StepUp();
        StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.Execute();

        while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    // +++ 任務クリアのハンドリング +++
    IEnumerator ConnectServerStageClearList()
    {
        // 通信中の割り込み回避
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        // リクエストIDの取得
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestStageClearList();

        // 通信中ならずっとループ
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        // 失敗なら処理抜ける
        if (!HTTP.PacketSuccession(packetNumber))
        {
            yield break;
        }
    }

    /// <summary>
    /// Copies live battle values into saveData and does nothing if no snapshot exists. Only enemies
    /// in the current wave are written, matched by wave and position; enemies without a saved
    /// record are skipped, and no new records are added.
    /// </summary>
    void UpdateSaveData()
    {
        if (saveData == null)
        {
            return;
        }
        Debug.Log("SaveData: コピー");

        saveData.UpdateQuestLog(QuestLog);
        saveData.UpdatePuzzleLog(PuzzleLog);

        saveData.player_hp = heroHolder.hp;
        saveData.turn_count = TurnCount;
        saveData.wave_index = WaveIndex;
        saveData.piece_type_list = pieceSpawner.MakeTypeList();
        saveData.piece_category_list = pieceSpawner.MakeCategoryList();

        foreach (var icon in currnetHolder.icons)
        {
            var enemySave = saveData.charaSaveDataList.enemy_list_data.FirstOrDefault(em => em.wave_index == WaveIndex && em.position_index == icon.positionIndex);
            if (enemySave == null)
            {
                continue;
            }
            enemySave.master_id = icon.baseParam.id;
            enemySave.hp = icon.hp;
            enemySave.active_turn = icon.activeTurn;
            enemySave.position_index = icon.positionIndex;
            enemySave.is_boss = icon.IsBoss;

            //エネミーのデータにwaveIndexも保存してしまう
            enemySave.wave_index = WaveIndex;

            enemySave.is_drop = IsDropEnemy(icon.positionIndex, WaveIndex);
        }

        // Heroes are matched by master_id, so two heroes with the same id would both write to the
        // first matching record.
        foreach (var icon in heroHolder.icons)
        {
            var playerSave = saveData.charaSaveDataList.chara_list_data.FirstOrDefault(chara => chara.master_id == icon.baseCharaParam.id);
            if (playerSave == null)
            {
                continue;
            }

            playerSave.master_id = icon.baseCharaParam.id;
            playerSave.skill_active_turn = icon.skillActiveTurn;
            playerSave.position_index = icon.PositionIndex;
        }
    }

    /// <summary>
    /// Refreshes saveData locally before the network check, so the snapshot is updated even when
    /// the request is skipped.
    /// </summary>
    public void Save(bool isComputeState = false, bool isSkipNoNetwork = true)
    {
        UpdateSaveData();

        // Enemy records stay under the current wave, but the resume index moves on; for example,
        // with MaxNowWave 3, index 1 becomes 2, and 2 stays 2.
        if (isComputeState && isEnemyDeadWave)
        {
            //敵を完全に倒した時は次のwaveのデータをセーブする
            saveData.wave_index = Mathf.Min(saveData.wave_index + 1, QuestUtility.MaxNowWave - 1);
        }

        bool isNoNetwork = Application.internetReachability == NetworkReachability.NotReachable;
        if (isSkipNoNetwork && isNoNetwork)
        {
            Debug.LogError("Networkに接続されていません: Save");
            return;
        }

        const ApiData.QUEST_RESTORATION_STATE state = ApiData.QUEST_RESTORATION_STATE.PUZZLE_INPUT_WAIT;
        StaticMonoBehaviour<ApiDataManager>.instance.RequestPuzzleSave(state, saveData);
    }

    //オートセーブは簡易版
    public void SaveQuestState(bool isSkipNoNetwork = true)
    {
        bool isNoNetwork = Application.internetReachability == NetworkReachability.NotReachable;
        if (isSkipNoNetwork && isNoNetwork)
        {
            Debug.LogError("Networkに接続されていません: SaveQuestState");
            return;
        }

        const ApiData.QUEST_RESTORATION_STATE state = ApiData.QUEST_RESTORATION_STATE.ACCEPT_PUZZLE;
        StaticMonoBehaviour<ApiDataManager>.instance.RequestPuzzleSave(state, null);
    }

    /// <summary>
    /// Sends the proxy's current tutorial sub-step, unless the device is offline and skipping is
    /// allowed.
    /// </summary>
    public void SaveTutorialSubStep(bool isSkipNoNetwork = true)
    {
        bool isNoNetwork = Application.internetReachability == NetworkReachability.NotReachable;
        if (isSkipNoNetwork && isNoNetwork)
        {
            Debug.LogError("Networkに接続されていません: SaveTutorialSubStep" + StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep);
            return;
        }

        var userDataMgr = StaticMonoBehaviour<UserDataManager>.instance;
        userDataMgr.FetchTutorialSubStep(userDataMgr.Proxy.TutorialSubStep);
    }

    /// <summary>
    /// Read once in Init to choose the state variants, so finishing the tutorial mid-battle does
    /// not swap them.
    /// </summary>
    public bool IsTutorial()
    {
        return !StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone;
    }
}

/// <summary>
/// One drop entry, matched by IsDropEnemy on both wave index and position index.
/// </summary>
public class WaveDropTrace
{
    public int waveIndex;
    public int positionId;
}
