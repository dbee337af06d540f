/*
 * Plays the queued enemy performances. It lifts the board darkness and switches to "waveEnd" only
 * after the secTurnMinWait delay has passed and the enemy performer manager is no longer flushing.
 */
using UnityEngine;
using DG.Tweening;

public class QuestEnemyPerformance:QuestComputeBase{
	private bool isMinimumWaitSec;

	public QuestEnemyPerformance(DungeonProcess _pro) : base(_pro){}

	public override void Update()
	{
		//実演出を呼ぶ＋回す
		//ちゃんとした感じは敵の演出が終わったら処理する

		if(!isMinimumWaitSec){
			return;
		}

		if(perEnemyManager.IsFlush()){
			return;
		}

		pro.boardDarkness.Off();
		pro.StateMachine.Chenge("waveEnd");
	}

	public override void OnEnter()
	{
		isMinimumWaitSec = false;
		DOVirtual.DelayedCall(paramBattle.secTurnMinWait , () => {
			isMinimumWaitSec = true;
		},true);

		perEnemyManager.FlushAll();
	}

	public override void OnExit()
	{
	}
}
