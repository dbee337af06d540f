/*
 * Plays a wave's opening: on the final wave, a boss alert sound, voice, music swap and cutin;
 * otherwise, a wave-number cutin and a background wave animation. Both paths end by calling
 * ShowEnemyHolder, which shows the enemies and then runs cbShowEnemy to enter "waveStart".
 */
using System;
using PuzzleConstants;
using UnityEngine;
using DG.Tweening;

public class QuestWaveFirstStart : QuestComputeBase
{
	/// <summary>
	/// The completion callback passed to ShowHolder, and set anew on every entry.
	/// </summary>
	protected Action cbShowEnemy;

		public QuestWaveFirstStart( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
	}
	public override void OnEnter()
	{
		// This must be assigned before Cutin, because ShowEnemyHolder hands it to ShowHolder.
		cbShowEnemy = () =>
		{
			pro.StateMachine.Chenge( "waveStart" );
		};

		Cutin();
	}

	protected void Cutin()
	{
		if( pro.IsFinalWave( pro.WaveIndex ) )
		{
			AudioManager.PlayEffect( AudioConstants.SE( SE.SE42_BOSS_ALERT ), 1.0f, 128 );
			AudioManager.StopStream( 0 );

			// The voice follows the alert by 0.75 seconds, and the boss music starts 3.6 seconds
			// after the stream is stopped.
			DOVirtual.DelayedCall( 0.75f, () =>
			{
				AudioManager.PlayVoice( AudioConstants.VOICE( VOICE.PUZZLE_BOSS ), 1.0f, 128 );
			} );

			DOVirtual.DelayedCall(3.6f, () =>
			{
				AudioManager.PlayStream( 0, AudioConstants.BGM( BGM.AREA_BOSS ) );
			});

			//ボスアラートカットインとエネミー表示をずらしたいので
			//コールバックでエネミー表示をする
			cutinProcess.PlayHierarchyCutin( QUEST_CUTIN_ID.BOSS_ALERT, ShowEnemyHolder );
		}
		else
		{
			AudioManager.PlayEffect( AudioConstants.SE( SE.SE8_PUZZLE_WAVE ), 1.0f, 128 );

			var waveAnime = pro.CutinProcess.GetHierarchyCutin( QUEST_CUTIN_ID.WAVE );
			var waveNumChange = waveAnime.GetComponent<WaveNumChange>();
			// The index is shifted by one for display, so index 0 shows as wave 1.
			waveNumChange.SetNowWave( pro.WaveIndex + 1 );
			waveNumChange.SetMaxWave( QuestUtility.MaxNowWave );

			waveAnime.Play();

			WaveMoveAnime();
		}
	}
	void WaveMoveAnime()
	{
		pro.backImageController.PlayWaveAnime( ShowEnemyHolder );
	}

	//他の敵の登場演出が欲しい場合にはポリモーフィズムでこの処理をオーバーライド
	void ShowEnemyHolder()
	{
		// Both cutin paths reach this method, so the enemy appearance and the move to "waveStart"
		// are shared.
		QuestEnemyHolder holder = pro.GetEnemyHolder();
		holder.ShowHolder(true, cbShowEnemy);
	}

	public override void OnExit()
	{

	}
}
