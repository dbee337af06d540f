/*
 * Runs the quest tutorial's scripted puzzle steps. OnEnter picks one coroutine from the user's
 * TutorialSubStep (2 to 6); any other step just unlocks play. Each step locks input, loads a
 * dialog prefab onto the game canvas and gives it two callbacks: one reopens input (Unlock,
 * ThreeMatchLockMode or a skill flag) and the other skips ahead to the wave end. Reopening input
 * installs a match callback that sets isWaveFirstMatch, and the coroutines poll that flag every
 * frame to learn when the guided match has happened. HitPiecePop and HeartSpown store the
 * highlighted positions in hits, which ThreeMatchLockMode gives to the input and HintPieceHide
 * later restores. Each step ends by switching the dungeon state machine to "acceptPuzzle",
 * "waveEnd" or "skillMenuWait".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// チュートリアルのイベント箇所
/// </summary>
public class QuestInputWait_Tutorial : QuestComputeBase
{
    private int saveState;
    /// <summary>
    /// Set by the match callback that Unlock and ThreeMatchLockMode install; the step coroutines
    /// wait on it and reset it themselves.
    /// </summary>
    private bool isWaveFirstMatch;
    private int state;
    /// <summary>
    /// Board positions of the highlighted pieces. When null, HintPieceHide only logs and returns,
    /// and ThreeMatchLockMode passes null to the input, just as Unlock does.
    /// </summary>
    private List<Vector2> hits;
    private bool isWait;
    /// <summary>
    /// Handle of the running step coroutine, kept so that the skip callbacks can stop it.
    /// </summary>
    private Coroutine routine;
    /// <summary>
    /// Dialogs loaded so far; each step appends one and works on the last entry, and step 3 empties
    /// the list first.
    /// </summary>
    private List<TutorialSequence> sequence = new List<TutorialSequence>();

    public QuestInputWait_Tutorial(DungeonProcess _pro) : base(_pro)
	{
		state = 0;
    }

    public override void Update() { }

	/// <summary>
	/// Fully reopens play: input has no HitLockList, hero clicks and the header menu are enabled,
	/// and a fresh match callback makes the next match set isWaveFirstMatch.
	/// </summary>
	private void Unlock()
	{
		isWaveFirstMatch = false;
        pieceProcess.CallMatchFuntion = () =>
        {
            isWaveFirstMatch = true;
        };
        input.HitLockList = null;
        input.UnLock();
        heroHolder.ClickLock = false;
        heroHolder.ClearClick();
        pro.puzzleHeader.MenuUnLock();
        saveState = 0;
	}
    //! 3マッチ直後入力で無効化するモード
    private void ThreeMatchLockMode()
    {
        isWaveFirstMatch = false;
        pieceProcess.CallMatchFuntion = () =>
        {
            isWaveFirstMatch = true;
        };
        input.HitLockList = hits;
        input.UnLock();
        heroHolder.ClickLock = false;
        heroHolder.ClearClick();
        pro.puzzleHeader.MenuUnLock();
        saveState = 0;
    }

    /// <summary>
    /// チュートリアルシーケンス毎のイベントの呼び出し
    /// </summary>
    public override void OnEnter()
    {
        isWaveFirstMatch = false;
		// Steps 2 to 6 each start one coroutine; any other value gets plain unlocked play with no
		// dialog.
		switch (UserDataManager.instance.Proxy.TutorialSubStep)
		{
            case 2:
                {
                    this.routine = CoroutineProcessor.Start(OnSequenceSecond_MatchGuide());
                }
                break;
            case 3:
                {
                    this.routine = CoroutineProcessor.Start(OnSequenceThird_MatchGuide());
                }
                break;
            case 4:
                {
                    this.routine = CoroutineProcessor.Start(OnSequenceFour());
                }
                break;
            case 5:
                {
                    this.routine = CoroutineProcessor.Start(OnSequenceFive());
                }
                break;
            case 6:
                {
                    this.routine = CoroutineProcessor.Start(OnSequenceSix());
                }
                break;
            default:
                Unlock();
                break;
		}

    }

    public override void OnExit() { }

    /// <summary>
    /// ヒント表示
    /// </summary>
    public void HitPiecePop(PIECE_TYPE type = PIECE_TYPE.NONE)
    {
		// Removes the cover and resets every piece's draw order before picking new pieces, so
		// highlights from an earlier call do not stay raised.
		pro.CutinProcess.CoverUnaffctedPiece(false);
        // 裏側から呼び出していく様に設定する
        for (int iY = PuzzleDataManager.MaxRow - 1; iY >= 0; iY--)
        {
            for (int iX = 0; iX < PuzzleDataManager.MaxColumn; iX++)
            {
                GameObject obj = PieceUtils.GetObjectFromList(iX, iY);
                if (obj == null) { continue; }
                Piece piece = obj.GetComponent<Piece>();
                piece.ChangeDrawOrder(Piece.DEFAULT_DRAW_ORDER);
            }
        }
		// Keeps calling MakeHint until HintPosition is non-null and non-empty, so hits is set to a
		// non-empty list from this point on.
		while(PieceUtils.HintPosition == null || PieceUtils.HintPosition.Count == 0) { PieceUtils.MakeHint(); }
		this.hits = PieceUtils.HintPosition;
        if (this.hits == null) { Debug.Log("Tutorial用の3matchピースが取得出来なかった"); return; }
        List<Vector2> hits = this.hits;

        // 裏側から呼び出していく
        int iSortOrder = pro.CutinProcess.CoverUnaffctedPiece(true);
        for (int i = hits.Count, cnt = 0; cnt < i; cnt++)
        {
            GameObject obj = PieceUtils.GetObjectFromList(hits[cnt]);
            if (obj == null) { continue; }
            Piece piece = obj.GetComponent<Piece>();
            piece.ChangeDrawOrder(++iSortOrder);
            if (piece.IsBomb) continue;
        }
    }

    /// <summary>
    /// ヒント消す
    /// </summary>
    public void HintPieceHide()
    {
        if (this.hits == null) { Debug.Log("Tutorial用の3matchピースが取得出来なかった"); return; }
        List<Vector2> hits = this.hits;
        // Removes the cover; each hinted piece gets its default draw order inside the callback
        // passed to SkillAffection rather than immediately.
        int iSortOrder = pro.CutinProcess.CoverUnaffctedPiece(false);
        for (int i = hits.Count, cnt = 0; cnt < i; cnt++)
        {
            GameObject obj = PieceUtils.GetObjectFromList(hits[cnt]);
            if (obj == null) { continue; }
            Piece piece = obj.GetComponent<Piece>();
            piece.SkillAffection(() =>
            {
                piece.ChangeDrawOrder(Piece.DEFAULT_DRAW_ORDER);
            });
        }
    }

    /// <summary>
    /// 2-5
    /// </summary>
    IEnumerator OnSequenceSecond_MatchGuide()
    {
        pro.CutinProcess.CoverHide();
        // Clearing hits makes the loop call HitPiecePop; that method always leaves hits non-null,
        // so one pass ends the loop.
        hits = null;
        while (hits == null)
        {
            HitPiecePop();
            yield return new WaitForEndOfFrame();
        }
        // Input stays locked until the dialog calls ThreeMatchLockMode.
        input.Lock();

        //μ「はい、お願いします」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence2").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            // Cleared before Execute so that no match can set the flag until ThreeMatchLockMode
            // installs a new callback.
            pieceProcess.CallMatchFuntion = null;
            sequence.Execute(ThreeMatchLockMode, SkipSequence);
        }

        // Only the match callback installed by ThreeMatchLockMode can end this wait.
        while (!isWaveFirstMatch)
        {
            yield return new WaitForEndOfFrame();
        }

        // After the match, further flag changes stop, the highlight is lowered, and the timer runs
        // for two seconds with input locked before it is paused again.
        pieceProcess.CallMatchFuntion = null;
        this.HintPieceHide();
        timeProcess.TimerStart();
        isWaveFirstMatch = false;
        input.Lock();
        yield return new WaitForSeconds(2.0f);
        timeProcess.Pause();

        hits = null;
        while (hits == null)
        {
            HitPiecePop();
            yield return new WaitForEndOfFrame();
        }
        input.Lock();

        //μ「もうひと組、マッチして欲しいの」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence2_1").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            pieceProcess.CallMatchFuntion = null;
            sequence.Execute(ThreeMatchLockMode, SkipSequence);
        }

        while (!isWaveFirstMatch)
        {
            yield return new WaitForEndOfFrame();
        }
        pieceProcess.CallMatchFuntion = null;
        this.HintPieceHide();
        timeProcess.TimerStart();
        isWaveFirstMatch = false;
        input.Lock();
        yield return new WaitForSeconds(2.0f);
        timeProcess.Pause();

        // The third dialog has no highlight: with hits null, ThreeMatchLockMode gives the input no
        // HitLockList and the HintPieceHide call below only logs.
        hits = null;

        input.Lock();

        //μ「頑張ろ！」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence2_2").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            pieceProcess.CallMatchFuntion = null;
            sequence.Execute(ThreeMatchLockMode, SkipSequence);
        }

        while (!isWaveFirstMatch)
        {
            yield return new WaitForEndOfFrame();
        }
        this.HintPieceHide();
        timeProcess.TimerStart();
        // With the list cleared, play continues until the timer ends, and only then does the
        // closing dialog appear.
        input.HitLockList = null;
        while (!timeProcess.IsEnd())
        {
            yield return new WaitForEndOfFrame();
        }
        input.Lock();

        //μ「自分のポジションに−」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence2_3").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            pieceProcess.CallMatchFuntion = null;
            // The closing dialog moves to the "acceptPuzzle" state through NextSequence instead of
            // reopening input.
            sequence.Execute(NextSequence, SkipSequence);
        }

        yield return null;
    }

    private void NextSequence()
    {
        pro.StateMachine.Chenge("acceptPuzzle");
    }

    /// <summary>
    /// チュートリアル途中から飛ばせるようにシーケンスをスキップさせるプログラム
    /// </summary>
    private void SkipSequence()
    {
        // Stops the step coroutine, sets isEnemyDeadWave and jumps to "waveEnd"; the local pro
        // comes from PuzzleManager and hides the inherited field.
        this.HintPieceHide();
        CoroutineProcessor.Stop(routine);
        DungeonProcess pro = PuzzleManager.instance.DungeonProcess;
        pro.isEnemyDeadWave = true;
        pro.StateMachine.Chenge("waveEnd");
    }

    private void SkipSequence_Turn()
    {
        // Unlike SkipSequence, this advances TutorialSubStep and leaves isEnemyDeadWave unchanged
        // before going to "waveEnd".
        this.HintPieceHide();
        UserDataManager.instance.Proxy.TutorialSubStep++;

        CoroutineProcessor.Stop(routine);
        DungeonProcess pro = PuzzleManager.instance.DungeonProcess;
        pro.StateMachine.Chenge("waveEnd");
    }

    /// <summary>
    /// 3-5
    /// </summary>
    IEnumerator OnSequenceThird_MatchGuide()
    {
        // IsHPOne is set on the first enemy icon both before the dialog and again after the match.
        input.Lock();

        //ギリギリの敵をキャラクターに選ばせる
        pro.GetEnemyHolder().icons.FirstOrDefault().IsHPOne = true;

        this.sequence.Clear();

        //μ「一撃キルがおすすめよ」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence3").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            // Uses Unlock instead of ThreeMatchLockMode, so a match anywhere on the board ends the
            // wait below.
            sequence.Execute(Unlock, SkipSequence_Turn);
        }

        while (!isWaveFirstMatch)
        {
            yield return new WaitForEndOfFrame();
        }

        // After the first match, a no-op callback replaces the flag setter, and hero clicks and
        // the menu are locked while the timer starts and the state changes.
        pieceProcess.CallMatchFuntion = () => { };
        heroHolder.ClickLock = true;
        heroHolder.ClearClick();
        pro.puzzleHeader.MenuLock();

        timeProcess.TimerStart();

        pro.GetEnemyHolder().icons.FirstOrDefault().IsHPOne = true;

        {
            this.NextSequence();
        }

        yield return null;
    }

    /// <summary>
    /// ハート
    /// </summary>
    IEnumerator OnSequenceFour()
    {
        // Lowers whatever highlight hits still holds before HeartSpown replaces it.
        this.HintPieceHide();
        hits = null;
        input.Lock();
        // Rewrites the board and sets hits to the three positions that ThreeMatchLockMode will
        // pass to the input.
        this.HeartSpown();

        //μ「はい！」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence4").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            pieceProcess.CallMatchFuntion = null;
            sequence.Execute(ThreeMatchLockMode, SkipSequence_Turn);
            }

        while (!isWaveFirstMatch)
        {
            yield return new WaitForEndOfFrame();
        }

        this.HintPieceHide();
        timeProcess.TimerStart();
        // The timer is set to 3 once started, and the coroutine waits for it to run out before
        // advancing TutorialSubStep itself.
        timeProcess.SetTime(3);
        isWaveFirstMatch = false;
        input.Lock();
        while (!timeProcess.IsEnd())
        {
            yield return new WaitForEndOfFrame();
        }

        //チュートリアル進行
        UserDataManager.instance.Proxy.TutorialSubStep++;
        this.NextSequence();

        yield return null;
    }

    /// <summary>
    /// Builds a fixed board: each cell's type comes from pieceId at the row-major index iX + iY *
    /// MaxColumn, so cell (1, 2) reads pieceId[1 + 2 * MaxColumn]; the table must therefore hold at
    /// least MaxRow * MaxColumn entries.
    /// </summary>
    private void HeartSpown()
    {
        int[] pieceId = {
            4, 0, 4, 1, 4, 4,
            2, 2, 1, 0, 2, 1,
            3, 2, 1, 2, 2, 3,
            2, 2, 3, 0, 0, 2,
            2, 3, 1, 3, 0, 1,
            3, 0, 1, 4, 2, 4,
            2, 1, 4, 4, 0, 1,
            0, 0, 1, 2, 1, 3,
            1};

        pro.CutinProcess.CoverUnaffctedPiece(false);
        // 裏側から呼び出していく様に設定する
        for (int iY = PuzzleDataManager.MaxRow - 1; iY >= 0; iY--)
        {
            for (int iX = 0; iX < PuzzleDataManager.MaxColumn; iX++)
            {
                GameObject obj = PieceUtils.GetObjectFromList(iX, iY);
                if (obj == null) { continue; }
                Piece piece = obj.GetComponent<Piece>();
                piece.ChangeDrawOrder(Piece.DEFAULT_DRAW_ORDER);

                var index = iX + iY * PuzzleDataManager.MaxColumn;

                piece.SetPieceType((PIECE_TYPE)pieceId[index]);
                piece.SetCategory(PIECE_CATEGORY.NORMAL);
            }
        }

        // The three hint cells are then forced to PINK whatever the table holds there, and each
        // gets a higher sort order than the one before.
        List<Vector2> hits = new List<Vector2> { new Vector2(3, 5), new Vector2(4, 5), new Vector2(5, 4) };
        this.hits = hits;

        var iSortOrder = pro.CutinProcess.CoverUnaffctedPiece(true);

        foreach (var hit in hits)
        {
            var piece = PieceUtils.GetObjectFromList((int)hit.x, (int)hit.y).GetComponent<Piece>();
            piece.SetPieceType(PIECE_TYPE.PINK);
            piece.SetCategory(PIECE_CATEGORY.NORMAL);
            piece.ChangeDrawOrder(++iSortOrder);
        }
    }

    /// <summary>
    /// 5-1
    /// </summary>
    IEnumerator OnSequenceFive()
    {
        input.Lock();
        isWaveFirstMatch = false;

        //μ「ええ、ブレイクよ！」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence5").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            pieceProcess.CallMatchFuntion = null;
            // Unlock allows a match anywhere. ResetTime runs while the dialog is shown, and the
            // timer starts only after the first match.
            sequence.Execute(Unlock, SkipSequence);
        }

        timeProcess.ResetTime();
        while (!isWaveFirstMatch)
        {
            yield return new WaitForEndOfFrame();
        }
        timeProcess.TimerStart();

        // Clears the IsHPOne flag that step 3 set on the first enemy icon.
        pro.GetEnemyHolder().icons.FirstOrDefault().IsHPOne = false;
        while (!timeProcess.IsEnd())
        {
            yield return new WaitForEndOfFrame();
        }
        input.Lock();
        // Unlike step 4, this step does not advance TutorialSubStep before NextSequence.
        this.NextSequence();
    }

    /// <summary>
    /// 6-1
    /// </summary>
    IEnumerator OnSequenceSix()
    {
        input.Lock();
        isWaveFirstMatch = false;

        //μ「こちらもカットインをタップしてスキルを発動してくれる？」
        {
            var sequence = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence6").GetComponent<TutorialSequence>();
            this.sequence.Add(sequence);
        }

        {
            var sequence = this.sequence.LastOrDefault();
            sequence.transform.SetParent(pro.gameCanvas, false);
            pieceProcess.CallMatchFuntion = null;
            // The dialog's first callback only marks the last hero icon as skill-ready; the loop
            // below polls that flag every frame.
            sequence.Execute(() =>
            {
                pro.GetHolder().icons.LastOrDefault().isSkillOk = true;
            }, SkipSequence);
        }

        var icon = pro.GetHolder().icons.LastOrDefault();

        while (!icon.isSkillOk)
        {
            yield return new WaitForEndOfFrame();
        }

        // Clicks that icon in code and locks the skill menu's cancel button, then hands control to
        // "skillMenuWait".
        pro.GetHolder().OnClick(icon);

        heroHolder.skillMenu.LockCancelButton();

        pro.StateMachine.Chenge("skillMenuWait");
        yield return new WaitForEndOfFrame();
    }
}
