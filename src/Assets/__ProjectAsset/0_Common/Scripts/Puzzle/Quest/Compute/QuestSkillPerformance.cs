/*
 * Waits out a skill after it fires: first for its cutin to finish, then a fixed two seconds, then
 * for enemy damage animations, idle pieces and any shuffle to end. It then plays enemy deaths and
 * goes to "waveEnd" if the wave is wiped, or to "inputWait" otherwise.
 */
using UnityEngine;
using DG.Tweening;
using PuzzleConstants;

public class QuestSkillPerformance : QuestComputeBase
{
	/// <summary>
	/// Marks that the two-second delay has already been scheduled for this entry.
	/// </summary>
	bool isCutinEnd = false;
	/// <summary>
	/// Set by the delayed call, and gates every later check in Update.
	/// </summary>
	bool isMinimumWaitSec = false;

	public QuestSkillPerformance( DungeonProcess _pro ) : base( _pro )
	{
	}

	public override void Update()
	{
		//スキルカット１がまだやっているかどうか
		if( PuzzleManager.instance.SkillProcess.IsSkillCutin ) { return; }

		//スキルが終わったら二秒後にスキルを発動できる
		if( !isCutinEnd )
		{
			// Setting the flag first keeps the delay from being scheduled again on later frames.
			isCutinEnd = true;
			DOVirtual.DelayedCall( 2.0f, () => { isMinimumWaitSec = true; } );
		}

		//ウェイトクリアの確認
		if( !isMinimumWaitSec ) { return; }

		//ダメージ終了
		var enemyHolder = pro.GetEnemyHolder();
		var isAllDmgPerEnd = enemyHolder.icons.TrueForAll( e => !e.IsDamagePerformance );
		if( !isAllDmgPerEnd ) { return; }

		//ピースのアニメ終了鑑賞
		if(!pieceSpawner.IsAllIdle()) { return; }

		//シャッフルが終わるまでタスクを進めない
		if(ShuffleControl.IsInShuffle) { return; }

		//敵全滅した状態か
		pro.isEnemyDeadWave = enemyHolder.IsAllDead();

		EnemyDeadPerformance();

		if( pro.isEnemyDeadWave )
		{
			pro.StateMachine.Chenge( "waveEnd" );
		}
		else
		{
			pro.StateMachine.Chenge( "inputWait" );
		}
	}

	public override void OnEnter()
	{
		// Both flags are reset on entry, so each skill use waits through its own cutin and delay.
		isCutinEnd = false;
		isMinimumWaitSec = false;
	}

	public override void OnExit()
	{
		
	}
}
