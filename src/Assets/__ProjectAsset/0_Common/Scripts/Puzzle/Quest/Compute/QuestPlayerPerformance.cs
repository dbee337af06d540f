/*
 * Flushes the queued player performances on entry and starts a minimum turn timer. Once the
 * manager is no longer flushing, the timer has fired and no enemy is still playing damage, it
 * plays enemy deaths and moves to "enemyPerformance".
 */
using UnityEngine;
using DG.Tweening;

public class QuestPlayerPerformance : QuestComputeBase
{
	bool isMinimumWaitSec = false;

	public QuestPlayerPerformance( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
		//すべての演出終了
		if( perPlayerManager.IsFlush() ) { return; }
		//ウェイトクリア
		if( !isMinimumWaitSec ) { return; }
		//ダメージ終了
		var enemyHolder = pro.GetEnemyHolder();
		var isAllDmgPerEnd = enemyHolder.icons.TrueForAll( e => !e.IsDamagePerformance );
		if( !isAllDmgPerEnd ) { return; }

		EnemyDeadPerformance();

		pro.StateMachine.Chenge( "enemyPerformance" );
	}

	public override void OnEnter()
	{
		isMinimumWaitSec = false;
		// The timer sets the flag, so Update waits at least secTurnMinWait even if the animations
		// end sooner.
		DOVirtual.DelayedCall( paramBattle.secTurnMinWait, () => { isMinimumWaitSec = true; } );

		perPlayerManager.FlushAll();
	}

	public override void OnExit()
	{

	}
}
