/*
 * Waits for the player's first move. OnEnter unlocks input, hero clicks and the menu, and hooks
 * the match callback to set a flag. When that flag is set, Update saves, starts the impatience
 * blink, unhooks the callback, locks hero clicks and the menu, starts the timer and goes to
 * "acceptPuzzle". A hero click instead goes to "skillMenuWait".
 */
using UnityEngine;

/// <summary>
/// Quest input wait.
/// 操作待ちの演出・及び状態遷移
/// </summary>
public class QuestInputWait : QuestComputeBase{
	private bool isWaveFirstMatch;
	public QuestInputWait(DungeonProcess _pro) : base(_pro){}

	public override void Update ()
	{

		// 最初のマッチが完了したら処理を開始
		if(isWaveFirstMatch){
			// クエストのセーブポイント
			pro.SaveQuestState(true);
			// ユーザー焦れる暗転と演出
			pro.playerImpatientBlink.PuzzleBoardBlink();
			pieceProcess.CallMatchFuntion = () =>{};

			heroHolder.ClickLock = true;
			heroHolder.ClearClick();

			pro.puzzleHeader.MenuLock();
			timeProcess.TimerStart();

			pro.StateMachine.Chenge("acceptPuzzle");

		}else if(heroHolder.ClickTarget != null){
			//スキルクリックでは演出とか出来ない。
			//まだピースに触るなという状態になる
			pro.StateMachine.Chenge("skillMenuWait");
		}
	}

	public override void OnEnter ()
	{
		isWaveFirstMatch = false;
		pieceProcess.CallMatchFuntion = () =>{ isWaveFirstMatch = true; };
		input.UnLock();
		heroHolder.ClickLock = false;
		heroHolder.ClearClick();

		pro.puzzleHeader.MenuUnLock();

	}

	public override void OnExit ()
	{
	}

}
