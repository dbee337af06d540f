/*
 * Resumes a quest once the inherited opening cutin ends, recomputing player death and wave clear
 * from holder state. It picks the next state from these: "waveEnd" for either death, "comboWait"
 * when the loaded puzzle status is combo waiting, "waveFirstStart" for tutorial sub-step 1, and
 * otherwise "waveStart".
 */
using UnityEngine;
using PuzzleConstants;
using ApiData;

public class QuestRestore : QuestOpening
{
	public QuestRestore( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
		if( !isCutinEnd ) { return; }

		////////////////////////////
		//	勝敗の確認
		////////////////////////////

		pro.isPlayerDead = heroHolder.IsHpZero();
		pro.isEnemyDeadWave = pro.GetEnemyHolder().IsAllDead();

		// Player death is checked first, so it takes priority when both sides are dead.
		if( pro.isPlayerDead )
		{
			// Enemies are shown before the waveEnd state on player death, while the enemy-wave
			// path moves on without showing them.
			pro.GetEnemyHolder().ShowHolder(true);
			pro.StateMachine.Chenge( "waveEnd" );
			return;
		}
		if( pro.isEnemyDeadWave )
		{
			pro.StateMachine.Chenge( "waveEnd" );
			return;
		}

		ApiData.PuzzleLoad generatePuzzleApi = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad;

		//	スライド中に落ちている場合にはコンボウェイトから始める
		if( generatePuzzleApi.status == ( int )PUZZLE_LOAD.COMBO_WAITING )
		{
			pro.GetEnemyHolder().ShowHolder( true );
			pro.StateMachine.Chenge( "comboWait" );
			return;
		}

		//
		// 入力待ち始める
		//
		if( pro.IsTutorial() && StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep == 1 )
		{
			pro.StateMachine.Chenge( "waveFirstStart" );
		}
		else
		{
			pro.GetEnemyHolder().ShowHolder( true );
			pro.StateMachine.Chenge( "waveStart" );
		}
	}
}
