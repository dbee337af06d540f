/*
 * Calls onComplete every time the animator enters the state this behaviour is attached to.
 */
using UnityEngine;

/// <summary>
/// ガチャ演出のステートマシン（演出の最後のステートに付ける）
/// </summary>
public class GachaStateMachineBehaviour : StateMachineBehaviour
{
	/// <summary>再生モード（0:待機 1:１回 2:複数回）</summary>
	public static readonly int AnimParamPlayMode = Animator.StringToHash("PlayMode");

	/// <summary>演出の完了</summary>
	public System.Action onComplete;

	/// <summary>
	/// Does nothing when no handler is assigned.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
