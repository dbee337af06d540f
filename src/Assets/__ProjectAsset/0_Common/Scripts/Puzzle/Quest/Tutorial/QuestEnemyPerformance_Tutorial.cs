/*
 * Drives the enemy performance step in the tutorial. For sub-step 3, a coroutine shows one
 * tutorial sequence and waits for its completion, which sets the wait flag and flushes enemy
 * performances. It then waits for flushing to end, shows a second sequence, and that sequence's
 * completion bumps the sub-step and goes to "waveEnd". For any other sub-step, Update moves to
 * "waveEnd" after the minimum wait once flushing stops. Skipping at either sequence stops the
 * coroutine and ends the wave as cleared.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PuzzleConstants;
using ApiData;

using DG.Tweening;

public class QuestEnemyPerformance_Tutorial : QuestComputeBase
{
	bool isMinimumWaitSec = false;

	/// <summary>
	/// Kept so SkipSequence can stop the running coroutine.
	/// </summary>
	Coroutine routine;

	/// <summary>
	/// Cleared at the start of the coroutine, so the last entry is always the sequence just loaded.
	/// </summary>
	List<TutorialSequence> sequence = new List<TutorialSequence>();

	public QuestEnemyPerformance_Tutorial( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
		// During sub-step 3 the coroutine drives the transitions, so Update does nothing.
		if( StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep == 3 ) { return; }

		//ウェイトクリア
		if( !isMinimumWaitSec )
		{
			return;
		}

		//すべての演出終了
		if( perEnemyManager.IsFlush() )
		{
			return;
		}

		pro.boardDarkness.Off();
		pro.StateMachine.Chenge( "waveEnd" );	//死んだかどうか
	}

	public override void OnEnter()
	{
		isMinimumWaitSec = false;

		int stepSub2 = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep;
		switch ( stepSub2 )
		{
		case 3:
			{
				var func = OnSequenceThaad_Sub2();
				routine = CoroutineProcessor.Start(func);
			} break;

		default:
            // This matches the non-tutorial timing, with the flag set after secTurnMinWait and the
            // performances flushed at once.
            DOVirtual.DelayedCall( paramBattle.secTurnMinWait, () => { isMinimumWaitSec = true; } );
            perEnemyManager.FlushAll();
            break;
		}
	}

	public override void OnExit()
	{

	}

	void AttackCountComplete()
	{
		// Called when the first sequence completes, and it releases the coroutine's wait loop
		// below.
		isMinimumWaitSec = true;
        perEnemyManager.FlushAll();
	}

	void NextSequence()
	{
		// The sub-step advances before leaving, so the next tutorial entry sees the new step.
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep++;
		pro.StateMachine.Chenge( "waveEnd" );	//死んだかどうか
	}

	void SkipSequence()
	{
		CoroutineProcessor.Stop( routine );

		var dungeonProcess = PuzzleManager.instance.DungeonProcess;
		// Marking the wave dead makes "waveEnd" take the cleared-wave branch.
		dungeonProcess.isEnemyDeadWave = true;
		dungeonProcess.StateMachine.Chenge( "waveEnd" );
	}

	IEnumerator OnSequenceThaad_Sub2()
	{
		sequence.Clear();

		{//第15話　チュートリアル_敵の攻撃_Part2_3

			TutorialSequence seq = ResourceManager.LoadPrefab( "Prefabs/UI/Tutorial/Tutorial_Quest_Sequence3_1" ).GetComponent<TutorialSequence>();
			sequence.Add( seq );

		}

		//プレイヤー側位置にセット.
		var current = sequence.LastOrDefault();
		// The false argument keeps the prefab's local layout instead of its world position.
		current.transform.SetParent( pro.gameCanvas, false );
		current.Execute( () =>
		{
				//チュートリアル第１８話　敵を倒せ_2
				AttackCountComplete();

		}, SkipSequence );

		//プレイヤーの演出がまだ終わっていない場合
		while( !isMinimumWaitSec )
		{
			// The coroutine polls once per frame until AttackCountComplete sets the flag.
			yield return new WaitForEndOfFrame();
		}

		//すべての演出終了
		while( perEnemyManager.IsFlush() ) { yield return new WaitForEndOfFrame(); }

		// Board darkness is turned off only after the enemy performances finish.
		pro.boardDarkness.Off();

		{//第15話　チュートリアル_敵の攻撃_Part2_4

			TutorialSequence seq = ResourceManager.LoadPrefab( "Prefabs/UI/Tutorial/Tutorial_Quest_Sequence3_2" ).GetComponent<TutorialSequence>();
			sequence.Add( seq );
		}

		//プレイヤー側位置にセット.
		current = sequence.LastOrDefault();
		current.transform.SetParent( pro.gameCanvas, false );
		// This coroutine ends here, and later progress comes from the sequence's next or skip
		// callback.
		current.Execute( NextSequence, SkipSequence );
	}
}
