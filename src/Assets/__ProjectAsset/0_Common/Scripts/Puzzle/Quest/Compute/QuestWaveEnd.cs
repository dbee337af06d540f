/*
 * Ends a wave. OnEnter sends player death to PLAYER_DEAD, sends a surviving wave back to
 * "waveStart", and otherwise starts treasure absorption if anything dropped. Update then waits for
 * absorption and either clears the dungeon on the final wave or loads the next wave's enemies.
 */
using System;
using Random = UnityEngine.Random;

public class QuestWaveEnd : QuestComputeBase
{
	public QuestWaveEnd( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
		if( pro.treasureSpown.IsAbsorptionAnime ) { return; }

		if( pro.isEnemyDeadWave )
		{
			//最終wave終了したかどうか
			if( pro.IsFinalWave( pro.WaveIndex ) )
			{
				// Time is stopped before entering the CLEAR state so the turn timer no longer
				// runs.
				timeProcess.Stop();
				pro.StateMachine.Chenge( "empty" );
				pro.ChangeState( DungeonProcess.State.CLEAR );
			}
			else
			{
				pro.AddWaveCount();
				pro.SetWaveEnemyData( pro.WaveIndex );
				pro.StateMachine.Chenge( "waveFirstStart" );
			}

			return;
		}
	}

	public override void OnEnter()
	{
		// HP０ならプレイヤー死亡の処理へ、敵ならカットインへ
		if( pro.isPlayerDead )
		{
			pro.StateMachine.Chenge( "empty" );
			pro.ChangeState( DungeonProcess.State.PLAYER_DEAD );
			return;
		}
		else if( !pro.isEnemyDeadWave )
		{
			pro.StateMachine.Chenge( "waveStart" );
		}
		else
		{
			// When nothing dropped, no absorption animation runs, so Update can move on without
			// waiting.
			if( pro.treasureSpown.IsDrop() ) pro.treasureSpown.TreasuAbsorptionAll();
		}
	}

	public override void OnExit()
	{

	}
}
