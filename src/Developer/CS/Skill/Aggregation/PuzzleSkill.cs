/*
 * Quest-side damage skills: CharaDamageBridge turns a base damage into attribute-adjusted damage
 * on one enemy icon and schedules its effects. The four subclasses differ only in how AddDamage
 * fills the shared damage field and which enemies it hits. The fixed-value variants copy
 * skillValue, and the magnification variants take skillValue percent of the actor's attack stat.
 * The single-target variants hit dungeon.GetEnemyTarget(), and the all-target variants loop over
 * every enemy icon whose HP is not zero. Each constructor registers AddDamage as m_SkillAction,
 * which SkillQuestBridge.Perform runs after the cut-in.
 */
using System;

using UnityEngine;
using DG.Tweening;
using Base;

public class CharaDamageBridge : SkillQuestBridge
{
	/// <summary>
	/// Base damage before the attribute multiplier; each AddDamage assigns it before calling
	/// Attack, and the all-target variants reuse one value for every enemy.
	/// </summary>
	protected int damage;

	//---------------------------------------------
	/// <summary>
	/// ダメージ計算処理.
	/// </summary>
	/// <param name="actor">アタッカー.</param>
	/// <param name="target">ターゲット.</param>
	//---------------------------------------------
	protected void Attack(QuestHeroIcon actor, QuestEnemyIcon target)
	{
		// A null target skips both the damage and all effects, so the callers' asserts are the
		// only sign of a missing target.
		if (target != null){	

			CardUtility.AttributeCompatibilityType compatibility
				= CardUtility.CheckCompatibilityType( (int)actor.Attribute(), (int)target.Attribute());

			float magnification = CardUtility.AttributeMagnification(compatibility);			
			// The multiplied value is truncated toward zero, e.g. damage 7 with magnification 0.5
			// gives 3.
			int finalDm = (int)(damage * magnification);
			// HP changes at once, while the visuals below are only scheduled, so game state runs
			// ahead of what is shown.
			target.Damage (finalDm);

			AttackEffect attackEffect 
				= dungeon.AttackEffFactory().Create(actor.Attribute(), target.ThisTrans);
			HitEffect hitEffect
				= dungeon.HitFactory().Create(compatibility, target.ThisTrans);
			EnemyDamageText text 
				= dungeon.HitFactory().CreateDamageText(target.ThisTrans, finalDm, 1f);

			// Resulting timeline: attack effect at 0.1s, hit effect and enemy damage performance
			// at 0.4s, and damage text at 0.5s; delays accumulate, so changing one shifts every
			// later step.
			float delay = 0.1f;
			DOVirtual.DelayedCall(delay, attackEffect.AnimeStart);
			
			delay += 0.3f;
			DOVirtual.DelayedCall(delay, hitEffect.AnimeStart);
			// The closure captures finalDm and compatibility, so the performance shows exactly the
			// value already applied to HP.
			DOVirtual.DelayedCall(delay, () => {
				target.DamagePerformance( finalDm, compatibility );
			});

			delay += 0.1f;
			DOVirtual.DelayedCall(delay, text.AnimeStart);
		}
	}
}

//---------------------------------------------
/// <summary>
/// キャラダメージ（一体、指定値ダメージ）.
/// </summary>
//---------------------------------------------
public class CharaDamageOnce : CharaDamageBridge
{
	public CharaDamageOnce()
		: base()
	{
		//---------------------------------------------
		// アクションの設定.
		//---------------------------------------------
		m_SkillAction = this.AddDamage;
	}

	//---------------------------------------------
	/// <summary>
	/// ダメージ算出.
	/// </summary>
	//---------------------------------------------
	protected void AddDamage()
	{
		// A fixed-value skill: the skill's effect value is used directly as base damage.
		damage = skillValue;

		// The actor is dereferenced without a null check, so positionId must match a hero on the
		// field.
		QuestHeroIcon actor = dungeon.FindPositionHero( positionId );
		actor.attackCutIn.AnimeStart();

		QuestEnemyIcon target = dungeon.GetEnemyTarget();
		// The assert does not stop execution; a null target reaches Attack, which then does
		// nothing.
		Debug.Assert ( target != null, "選択対象を取得出来ませんでした。" );

		Attack (actor, target);
	}
}

//---------------------------------------------
/// <summary>
/// キャラダメージ（全体、指定値ダメージ）.
/// </summary>
//---------------------------------------------
public class CharaDamageAll : CharaDamageBridge
{
	public CharaDamageAll()
		: base()
	{
		//---------------------------------------------
		// アクションの設定.
		//---------------------------------------------
		m_SkillAction = this.AddDamage;
	}

	//---------------------------------------------
	/// <summary>
	/// ダメージ算出.
	/// </summary>
	//---------------------------------------------
	protected void AddDamage()
	{
		damage = skillValue;

		QuestHeroIcon actor = dungeon.FindPositionHero( positionId );
		actor.attackCutIn.AnimeStart();

		// Every living enemy gets the same base damage, but compatibility is worked out per
		// target, so final numbers can differ between enemies.
		foreach (QuestEnemyIcon target in dungeon.GetEnemyHolder().icons) {
			// Defeated enemies are skipped, so no damage or effects are scheduled on them.
			if (target.IsHPZero ())
				continue;			
			Debug.Assert ( target != null, "選択対象を取得出来ませんでした。" );

			Attack (actor, target);
		}
	}
}

//---------------------------------------------
/// <summary>
/// キャラダメージ（一体、ステータス依存のダメージ）.
/// </summary>
//---------------------------------------------
public class CharaDamageMagnificationOnce : CharaDamageBridge
{
	public CharaDamageMagnificationOnce()
		: base()
	{
		//---------------------------------------------
		// アクションの設定.
		//---------------------------------------------
		m_SkillAction = this.AddDamage;
	}

	//---------------------------------------------
	/// <summary>
	/// ダメージ算出.
	/// </summary>
	//---------------------------------------------
	protected void AddDamage()
	{
		QuestHeroIcon actor = dungeon.FindPositionHero( positionId );

		// skillValue is read as a percentage of the actor's attack, e.g. skillValue 50 with attack
		// 200 gives 0.5 and base damage 100, before the attribute multiplier.
		float magnification = skillValue * 0.01f; //得たい数値 / 100;
		damage = (int)(actor.attack * magnification);

		actor.attackCutIn.AnimeStart();

		QuestEnemyIcon target = dungeon.GetEnemyTarget();
		Debug.Assert ( target != null, "選択対象を取得出来ませんでした。" );

		Attack (actor, target);
	}
}

//---------------------------------------------
/// <summary>
/// キャラダメージ（全体、ステータス依存ダメージ）.
/// </summary>
//---------------------------------------------
public class CharaDamageMagnificationAll : CharaDamageBridge
{
	public CharaDamageMagnificationAll()
		: base()
	{
		//---------------------------------------------
		// アクションの設定.
		//---------------------------------------------
		m_SkillAction = this.AddDamage;
	}

	//---------------------------------------------
	/// <summary>
	/// ダメージ算出.
	/// </summary>
	//---------------------------------------------
	protected void AddDamage()
	{
		QuestHeroIcon actor = dungeon.FindPositionHero( positionId );
		float magnification = skillValue * 0.01f; //得たい数値 / 100;
		// Same percentage rule as the single-target version; it is computed once, outside the
		// loop, for all targets.
		damage = (int)(actor.attack * magnification);

		actor.attackCutIn.AnimeStart();

		foreach (QuestEnemyIcon target in dungeon.GetEnemyHolder().icons) {
			if (target.IsHPZero ())
				continue;
			Debug.Assert ( target != null, "選択対象を取得出来ませんでした。" );

			Attack (actor, target);
		}
	}
}
