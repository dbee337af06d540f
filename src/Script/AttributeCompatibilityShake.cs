/*
 * Plays a UI shake whose feel depends on attribute compatibility. The first Shake call adds one
 * UguiShake component to this GameObject per compatibility type, points each at the
 * inspector-assigned RectTransform if one is set, and gives NORMAL, WEEK and RESIST their own
 * ParamHitShake settings. Later calls reuse that array and play the entry indexed by the given
 * type.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 属性の相性でダメージ補正されているかを知らせる演出
/// </summary>
public class AttributeCompatibilityShake : MonoBehaviour
{
	/// <summary>
	/// ノーマルの時の揺れ
	/// </summary>
	[SerializeField] private ParamHitShake paramNormal;

	/// <summary>
	/// 相性が悪い時の揺れ
	/// </summary>
	[SerializeField] private ParamHitShake paramWeek;

	/// <summary>
	/// 相性が良い時の揺れ
	/// </summary>
	[SerializeField] private ParamHitShake paramResist;

	/// <summary>
	/// 振動に使う変換を別の物を使う場合はここにいれる
	/// </summary>
	[SerializeField] private RectTransform trans;

	/// <summary>
	/// 上記ごとの演出動作をする物
	/// </summary>
	private UguiShake[] shakes;

	/// <summary>
	/// 相性ごとの揺れを作成する
	/// </summary>
	private void Create()
	{
		shakes = new UguiShake[(int)CardUtility.AttributeCompatibilityType.MAX];
		for ( int i = 0; i < shakes.Length; i++ )
		{
			shakes[i] = gameObject.AddComponent<UguiShake>();

			// 振動を行う場を別にするオブジェクトがいればこちらを利用する
			if ( trans != null )
			{
				shakes[i].ResetTrans( trans );
			}
		}

		shakes[(int)CardUtility.AttributeCompatibilityType.NORMAL].ResetParam( paramNormal );
		shakes[(int)CardUtility.AttributeCompatibilityType.WEEK].ResetParam( paramWeek );
		shakes[(int)CardUtility.AttributeCompatibilityType.RESIST].ResetParam( paramResist );
	}

	/// <summary>
	/// 属性の設定を読み振動を変更し、演出を行う
	/// </summary>
	public void Shake( CardUtility.AttributeCompatibilityType type )
	{
		// Creation is lazy and happens once, so repeated calls do not keep adding UguiShake
		// components.
		if ( shakes == null )
		{
			Create();
		}

		shakes[(int)type].Shake();
	}
}
