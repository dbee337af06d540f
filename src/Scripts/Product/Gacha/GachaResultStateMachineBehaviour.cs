/*
 * Animator state behaviour that calls onComplete whenever its state is entered, plus cached hashes
 * of the Open and Skip parameters.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果のカプセルのステートマシン（開き終わったステートに付ける）
/// </summary>
public class GachaResultStateMachineBehaviour : StateMachineBehaviour
{
	/// <summary>カプセルを開く</summary>
	public static readonly int AnimParamOpen = Animator.StringToHash("Open");

	/// <summary>開く演出を飛ばす</summary>
	public static readonly int AnimParamSkip = Animator.StringToHash("Skip");

	/// <summary>開くアニメーションの完了</summary>
	public System.Action onComplete;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
