/*
 * Runs the enemy phase of a quest when the state is entered: it advances enemy turns, applies each
 * attacking enemy's damage to the heroes at once, and queues timed performance tasks that only
 * replay what was already decided. The first queued task refreshes every living enemy's turn text;
 * each later task plays one enemy's attack, hit and damage effects. Whether the heroes died is
 * recorded, the game is saved if isSave is set, and the next Update moves to "playerPerformance".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestEnemyCompute : QuestComputeBase{
	private List<BattleTaskPerformer> questTaskList;
	protected bool isSave;
	public QuestEnemyCompute(DungeonProcess _pro) : base(_pro){
		questTaskList = new List<BattleTaskPerformer>();
		isSave = true;
	}
	public override void Update()
	{
		// Update switches state on its first call, so all of this state's work happens in OnEnter.
		pro.StateMachine.Chenge("playerPerformance");
	}

	public override void OnEnter()
	{
		// Clearing stops tasks from an earlier entry from being handed to the performer manager a
		// second time.
		questTaskList.Clear();
		EnemyCompute();

		if(isSave){
			pro.Save(true,true);
		}
	}
	public override void OnExit()
	{
	}

	void EnemyCompute(){
		var en = pro.GetEnemyHolder();
		// Turns advance before both closures run, so their IsAttackTurn checks see the new turn
		// values.
		en.ActiveTurnNext();
		MakeTurnTextPerformance();
		en.Closure((e)=>{
			if(!e.IsAttackTurn()){
				return;
			}
			if(e.IsHPZero()){
				return;
			}
			var tPer = new BattleTaskPerformer();
			EnemyAttack(e , tPer);
			questTaskList.Add(tPer);
		});
		for(int i = 0 ; i < questTaskList.Count ; i++){

			// Tasks are staggered by their list index: with secCharBetween 0.5, the turn text
			// starts at 0, the first attack at 0.5 and the second at 1.0.
			questTaskList[i].flushWaitSec = i * paramBattle.enemyTiming.secCharBetween;
			perEnemyManager.AddPerformer(questTaskList[i]);
		}

		// This reads HP after every Damage call in the closure has run.
		pro.isPlayerDead = heroHolder.IsHpZero();
	}

	void MakeTurnTextPerformance(){
		var en = pro.GetEnemyHolder();
		// プレイヤーのパズルが終わった時点で実行されるために
		// 生成時点ですでに出来上がっている
		var turnTextTask = new BattleTaskPerformer();

		en.Closure((e) => {
			if(e.IsHPZero()){
				return;
			}
			var tBase = new BattleTaskBase();
			if(e.IsAttackTurn()){
				tBase.Add(e.TurnTextPerformance);
			}else{
				tBase.Add(e.ResetTurnPerformance);
			}

			turnTextTask.Add(tBase);
		});

		questTaskList.Add(turnTextTask);
	}

	void EnemyAttack(QuestEnemyIcon emIcon , BattleTaskPerformer taskPer){

		// ダメージも決まる
		heroHolder.Damage(emIcon.attack);
		// The turn state resets now, while its on-screen reset is queued in the damage task.
		emIcon.ResetTurn();

		// 攻撃エフェクト処理

		// 全体攻撃分
		var effectTaskBase = new BattleTaskBase();
		for(int i = 0 ; i <  heroHolder.icons.Count ; i++){
			var eff = pro.AttackEffFactory().Create(emIcon.Attribute() ,heroHolder.icons[i].ThisTrans);
			effectTaskBase.Add(eff.AnimeStart);
		}
		effectTaskBase.animeTime = paramBattle.playerTiming.secAttackEffect;
		// タスクリストを作成
		taskPer.Add(effectTaskBase);

		// ヒットもエフェクト対応

		var hitTaskBase = new BattleTaskBase();
		for(int i = 0 ; i <  heroHolder.icons.Count ; i++){
			var eff = pro.HitFactory().Create(CardUtility.AttributeCompatibilityType.NORMAL ,heroHolder.icons[i].ThisTrans);
			hitTaskBase.Add(eff.AnimeStart);
		}
		hitTaskBase.animeTime = paramBattle.playerTiming.secAttackEffect;
		// タスクリストを作成
		taskPer.Add(hitTaskBase);

		var damageTaskBase = new BattleTaskBase();
		damageTaskBase.animeTime = paramBattle.enemyTiming.secDamageTextTime;
		// This shows the same attack value that Damage has already applied.
		damageTaskBase.task = ()=>{ heroHolder.DamagePerformance(emIcon.attack); };
		//画面をシェイク
		damageTaskBase.Add(pro.bordShake.Shake);
		//画面暗転
		damageTaskBase.Add(pro.boardDarkness.Flashing);
		//ターンを初期化
		damageTaskBase.Add(emIcon.ResetTurnPerformance);
		// タスクリストを作成
		taskPer.Add(damageTaskBase);
	}
}
