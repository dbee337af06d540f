using UnityEngine;
using System;

/// <summary>
/// 戦闘中に攻撃を受けた時、画面を振動をさせるが、
/// どのダメージの時にどう強度を変化させるか
/// </summary>
public class ParamHitShakes : ScriptableObject
{
	/// <summary>
	/// 弱い方
	/// </summary>
	public ParamHitShake low;

	/// <summary>
	/// 強い方
	/// </summary>
	public ParamHitShake higt;

	/// <summary>
	/// 弱い振動から強い振動に切り替えるダメージパーセント
	/// </summary>
	[Header("揺れを切り替えるダメージパーセント")]
	[Range( 1, 100 )] public int changeDamagePer;
}
