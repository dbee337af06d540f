/*
 * Puzzle timing values tuned on a ScriptableObject asset loaded from Resources on first access.
 */
using UnityEngine;

/// <summary>
/// インスペクターで調整するパズルの数値（Resources/InspectorValues）
/// </summary>
public class InspectorValues : ScriptableObject
{
	static InspectorValues m_Instance;
	public static InspectorValues Instance
	{
		get
		{
			if (m_Instance == null)
			{
				// Cached after a successful load; if no asset named InspectorValues is found, null
				// is returned and the load is retried on the next access.
				m_Instance = Resources.Load<InspectorValues>("InspectorValues");
			}
			return m_Instance;
		}
	}

	public float Piece_DROP_TIME = 0.2f;		// 巻き込み爆発までの待ち（×回数）
	public float Piece_MOVE_TIME = 0.2f;		// 入れ替えにかかる時間
	public float Piece_FADE_TIME = 0.3f;		// 巻き込み爆発の待ち
	public float Piece_CHECK_OFFSET = 0.2f;		// 到着とみなす距離
	public float Piece_DELAY_TIME = 0.05f;		// 消える順番ごとの遅れ
	public float Piece_MOVE_DIST = 1f;			// 入れ替えで動く距離
	public float Piece_DROP_SPEED = 3f;			// 落下の重力倍率
	public float CheckAutoShuffle_Time = 3f;	// 自動シャッフルを確認する間隔
}
