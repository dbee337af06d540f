using UnityEngine;

/// <summary>
/// 画像を振動させる物
/// </summary>
public class ParamHitShake : ScriptableObject
{
	/// <summary>
	/// 1秒ごとに何周振動させるか
	/// </summary>
	[Header("1周波数/秒")]
	public float duration;

	/// <summary>
	/// 方向 & 揺れの強度
	/// </summary>
	[Header("揺れる方向 & 力")]
	public Vector3 strength;

	/// <summary>
	/// 1ループ中に何回振るえるのか
	/// </summary>
	[Header("周波数")]
	public int vibrato;
}
