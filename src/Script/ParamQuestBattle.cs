/*
 * Holds battle timing settings in one asset: separate player and enemy timing blocks, plus turn
 * and treasure-chest waits. The timing blocks are plain classes edited inline in the inspector,
 * and their field initializers are the defaults for new instances.
 */
using UnityEngine;
using System;

public class ParamQuestBattle : ScriptableObject
{
	public ParamPlayerBattleTiming playerTiming;
	public ParamEnemyBattleTiming  enemyTiming;

	/// <summary>
	/// 演出が無い場合に表示されてしまう為、最低でも表示される時間
	/// </summary>
	[Header("演出が無い時の最低待機時間")]
	public float secTurnMinWait;

	/// <summary>
	/// 宝箱演出の入る前にウエイトを行う時間
	/// </summary>
	[Header("宝箱の吸収を行うまでの待ち時間")]
	public float secTreasureAbsorptionWait;

	/// <summary>
	/// 宝箱の吸収演出時間
	/// </summary>
	[Header("宝箱の吸収演出時間")]
	public float secTreasureAbsorption;
}

/// <summary>
/// Serializable so Unity stores this block inside the ParamQuestBattle asset rather than as a
/// separate object.
/// </summary>
[System.Serializable]
public class ParamPlayerBattleTiming
{
	[Header("立ち絵再生時間")]
	public float secStandBig = 0.5f;

	[Header("アイコン縮小時間")]
	public float secIconSmall = 0.5f;

	[Header("攻撃effect再生時間")]
	public float secAttackEffect = 0.1f;

	[Header("ダメージeffect再生時間")]
	public float secHitEffect = 0.1f;

	[Header("ダメージ数値再生時間")]
	public float secDamageText = 0.5f;

	[Header("キャラクター攻撃間隔時間")]
	public float secCharBetween = 0.7f;

	[Header("キャラクター立ち絵終了時間")]
	public float secStandSmall = 1.5f;

	[Header("プレイヤー回復時間")]
	public float secPlayerHeel = 1.0f;
}

/// <summary>
/// 敵内のパラメータ
/// </summary>
[System.Serializable]
public class ParamEnemyBattleTiming
{
	/// <summary>
	/// ダメージ数値を何秒表示する
	/// </summary>
	[Header("ダメージ数値再生時間")]
	public float secDamageTextTime = 0.3f;

	/// <summary>
	/// キャラクターの攻撃間隔時間
	/// </summary>
	[Header("キャラクター攻撃間隔時間")]
	public float secCharBetween = 0.7f;
}
