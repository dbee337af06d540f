/*
 * Turns the pieces cleared in a puzzle turn into hero attacks, a heal and a skill-charge step, and
 * queues their animations as staggered performer tasks. OnEnter logs the cleared pieces and max
 * combo, runs PlayerCompute, then moves to "enemyCompute". Enemy HP and hero HP change at once
 * inside the compute methods, while the BattleTaskBase steps only play the visual side later.
 * PlayerCompute must set heroHolder before PlayerHeel runs, and questTaskList is empty between
 * turns because the performers are handed to perPlayerManager.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using PuzzleConstants;
using ApiData;

public class QuestPlayerCompute : QuestComputeBase
{
	/// <summary>
	/// Holds one performer per hero icon while PlayerCompute runs, plus the heal and skill steps
	/// appended to the last one.
	/// </summary>
	List<BattleTaskPerformer> questTaskList;

	public QuestPlayerCompute( DungeonProcess _pro ) : base( _pro )
	{
		questTaskList = new List<BattleTaskPerformer>();
	}

	public override void Update()
	{
	}

	public override void OnEnter()
	{
		pro.PuzzleLog.UpdateDestoryLog(matchProcess);

		pro.PuzzleLog.UpdateMaxComboLog(comboProcess.Max);

		PlayerCompute();

		pro.StateMachine.Chenge( "enemyCompute" );
	}

	public override void OnExit()
	{
	}

	void PlayerCompute()
	{
		// PlayerHeel and IsPlayerHeel read heroHolder, so it must be refreshed here before they
		// are called.
		heroHolder = pro.GetHolder();
		QuestEnemyHolder enemyHolder = pro.GetEnemyHolder();

		//
		// パネルを消した時のキャラの攻撃
		//
		foreach( var icon in heroHolder.icons )
		{
			//
			// 標的選択
			//
			QuestEnemyIcon em = PlayerAttackTarget();

			//
			// 攻撃　
			//
			var task = new BattleTaskPerformer();
			// If the hero's attribute had no cleared pieces, PlayerAttack returns early and this
			// task stays empty, but it is still queued and still takes a stagger slot.
			PlayerAttack( em, icon, task );

			// ジェムAI
			icon.SkillTurnNext();

			questTaskList.Add( task );
		}

		//
		// ヒール
		//

		var taskHeelBefore = IsPlayerHeel() ? PlayerHeel() : null;

		//
		// スキル
		//
		var taskSkillStackCharge = new BattleTaskBase();
		// Skill turn progress is shown as a single step that runs after the heal step, if there is
		// one.
		taskSkillStackCharge.Add( heroHolder.SkillTurnPerformance );

		//
		// プレイヤの演出
		//
		//
		// 攻撃時アイコン拡大など全員で同時にしたいけど、
		// 二つのタスクを合わせると失敗するので
		// 最後の攻撃タスクにまとめる
		//
		if(questTaskList.Count>0)
		{
			// The heal step is added before the skill step, so the heal shows first within the
			// last hero's task.
			if( taskHeelBefore!=null ) { questTaskList[ questTaskList.Count - 1 ].Add( taskHeelBefore ); }
			questTaskList[ questTaskList.Count - 1 ].Add( taskSkillStackCharge );
		}
		else
		{
			// With no hero icons, a standalone performer still carries the heal and skill-charge
			// steps.
			var task = new BattleTaskPerformer();
			if( taskHeelBefore != null ) { task.Add( taskHeelBefore ); }
			task.Add( taskSkillStackCharge );
			questTaskList.Add( task );
		}

		for( int i = 0; i<questTaskList.Count; i++ )
		{
			// The start of each task is delayed by its index; with secCharBetween 0.3 and three
			// heroes, they start at 0, 0.3 and 0.6 seconds.
			questTaskList[ i ].flushWaitSec = i * paramBattle.playerTiming.secCharBetween;
			perPlayerManager.AddPerformer( questTaskList[ i ] );
		}
		// The performers now belong to perPlayerManager, so the list is emptied for the next turn.
		questTaskList.Clear();

		// This is valid right away because emIcon.Damage already applied all hero damage above.
		pro.isEnemyDeadWave = enemyHolder.IsAllDead();

		enemyHolder.ClearClick();

	}

	/// <summary>
	/// プレイヤーキャラの攻撃
	/// </summary>
	void PlayerAttack( QuestEnemyIcon emIcon, QuestHeroIcon hero, BattleTaskPerformer task )
	{
		var compatibility = CardUtility.CheckCompatibilityType( (int)hero.Attribute(), (int)emIcon.Attribute() );

		var multByAttribute = CardUtility.AttributeMagnification( compatibility );

		PIECE_TYPE pieceType = CardUtility.CovertPieceTypeTable[ hero.Attribute() ];

		var pieceCount = matchProcess.DeletePieceCount( pieceType );
		// No damage and no animation steps are produced when none of this attribute's pieces were
		// cleared.
		if(pieceCount<=0) { return; }

		var comboCnt = comboProcess.Combo;
		var skillMag = 1.0f;

		// The multiplier is 1.0 for exactly 3 pieces; with magPieceDestory 10 and 5 pieces it is 1
		// + 10 × 0.01 × 2 = 1.2.
		var multByPiece = 1.0f + paramPuzzle.magPieceDestory * 0.01f * ( pieceCount - 3 );
		// With 4 combos and magCombo 0.1, the combo multiplier is 1.4.
		var multByCombo = 1.0f + comboCnt * paramPuzzle.magCombo;

		// The int cast truncates; for example, attack 100 × 1.2 × 1.4 × attribute 1.5 × 1.0 gives
		// 252.
		int finalDm = ( int )( hero.attack * multByPiece * multByCombo * multByAttribute * skillMag );

		// HP drops now, and the matching hit animation is deferred to taskDamage below.
		emIcon.Damage( finalDm );

		//
		// キャラ
		//
		var taskCharIcon = new BattleTaskBase();
		taskCharIcon.animeTime = 0.1f;
		taskCharIcon.task = hero.IconScaleStart;
		task.Add( taskCharIcon );

		var taskStand = new BattleTaskBase();
		taskStand.animeTime = paramBattle.playerTiming.secStandBig;
		taskStand.task = hero.attackCutIn.StandOn;
		task.Add( taskStand );

		var taskCharSmall = new BattleTaskBase();
		taskCharSmall.animeTime = paramBattle.playerTiming.secIconSmall;
		taskCharSmall.task = hero.attackCutIn.StandAttack;
		task.Add( taskCharSmall );

		//
		// 属性エフェクト
		//
		var taskAttackEffect = new BattleTaskBase();
		// The effect object is created now, but its animation starts only when this task step
		// runs.
		var attackEffect = pro.AttackEffFactory().Create( hero.Attribute(), emIcon.ThisTrans );
		taskAttackEffect.animeTime = paramBattle.playerTiming.secAttackEffect;
		taskAttackEffect.task = attackEffect.AnimeStart;
		task.Add( taskAttackEffect );

		//
		// タイプエフェクト
		//
		var taskHitEffect = new BattleTaskBase();
		var hitEffect = pro.HitFactory().Create( compatibility, emIcon.ThisTrans );
		taskHitEffect.animeTime = paramBattle.playerTiming.secHitEffect;
		taskHitEffect.task = hitEffect.AnimeStart;
		task.Add( taskHitEffect );

		//
		// 敵ダメージ
		//
		var taskDamage = new BattleTaskBase();
		taskDamage.animeTime = 0.0f;
		// The lambda captures finalDm and compatibility, so the displayed damage matches the value
		// already applied.
		taskDamage.task = () =>
			{
				emIcon.DamagePerformance( finalDm, compatibility );
			};
		task.Add( taskDamage );

		var taskDamageText = new BattleTaskBase();
		var dmgText = pro.HitFactory().CreateDamageText( emIcon.ThisTrans, finalDm, 1.0f );
		taskDamageText.animeTime = paramBattle.playerTiming.secDamageText;
		taskDamageText.task = dmgText.AnimeStart;
		task.Add( taskDamageText );

		//
		// キャラ
		//
		var taskCharSmallEnd = new BattleTaskBase();
		taskCharSmallEnd.animeTime = paramBattle.playerTiming.secStandSmall;
		taskCharSmallEnd.Add( hero.attackCutIn.StandOff );
		taskCharSmallEnd.Add( hero.IconScaleEnd );
		task.Add( taskCharSmallEnd );
	}

	/// <summary>
	/// プレイヤーキャラのHP回復
	/// </summary>
	/// <returns>回復演出のタスク</returns>
	BattleTaskBase PlayerHeel()
	{
		var pieceCount = matchProcess.DeletePieceCount( PIECE_TYPE.PINK );

		//
		// 最大HPの計算
		//
		var maxHp = heroHolder.GetMaxHeel();
		// For example, with magHeel 20 and 4 pink pieces the multiplier is 1 + 20 × 0.01 × 1 = 1.2
		// of GetMaxHeel.
		var mag = 1.0f + paramPuzzle.magHeel * 0.01f * ( pieceCount - 3 );
		var cureHp = maxHp * mag;
		int heelHp = ( int )cureHp;

		// HP is restored immediately, and HeelPerformance below only shows it.
		heroHolder.Heel( heelHp );

		//
		// 回復演出
		//
		var task = new BattleTaskBase();

		task.Add( () =>
		{
			pro.CutinProcess.PlayHierarchyCutin( QUEST_CUTIN_ID.HP_RECOVERY, null );
		} );

		task.Add( () =>
		{
			heroHolder.HeelPerformance( heelHp );
		} );

		//
		// 全プレイヤーにHEELエフェクト
		//
		for( int i = 0; i<heroHolder.icons.Count; ++i )
		{
			// Copying the icon into a local gives each lambda its own hero instead of reading the
			// shared loop index later.
			var hero = heroHolder.icons[ i ];
			task.Add( () =>
			{
				pro.HitFactory().CreateHeelEffect( hero.ThisTrans );
			} );
		}

		task.animeTime = ParameterManager.instance.paramQuestBattle.playerTiming.secPlayerHeel;
		return task;

	}

	/// <summary>
	/// プレイヤーキャラの回復の有無
	/// </summary>
	bool IsPlayerHeel()
	{
		// The heal runs only when at least one pink piece was cleared this turn.
		var pieceCount = matchProcess.DeletePieceCount( PIECE_TYPE.PINK );
		return pieceCount > 0;
	}
}
