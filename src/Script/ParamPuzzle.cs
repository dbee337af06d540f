using UnityEngine;
using System;

/// <summary>
/// 消しものゲームのパラメータ
/// </summary>
public class ParamPuzzle : ScriptableObject
{
	/// <summary>
	/// 消しものゲームの基本操作時間
	/// </summary>
	[Header( "パズル基本操作時間" )]
	[Range( 1, 20 )] public int secPuzzleTime;

	/// <summary>
	/// ピースの削除が行うと、ゲージが減る量
	/// </summary>
	[Header( "ピース削除補正値(%)" )]
	[Range( 0, 100 )] public int magPieceDestory;

	/// <summary>
	/// コンボが続いた時に増える補正値
	/// </summary>
	[Header( "コンボ補正値" )]
	[Range( 0.0f, 1.0f )] public float magCombo;

	/// <summary>
	/// 回復ができるパーセント(サーバー値に掛け算をする)
	/// </summary>
	[Header( "回復補正値(%)" )]
	[Range( 0, 100 )] public int magHeel;
}
