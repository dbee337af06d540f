/*
 * Waits until every piece is idle and no shuffle is running, then locks shuffling and darkens the
 * board once. After the fade finishes and a further 0.1 s delay, it switches to "playerCompute".
 * The two flags are reset in OnEnter and keep each step from repeating across frames.
 */
using UnityEngine;
using DG.Tweening;

public class QuestComboWait : QuestComputeBase{
	private bool isDarkness;
	private bool isWait;

	public QuestComboWait(DungeonProcess _pro) : base(_pro){}

	public override void Update ()
	{
		if(!pieceSpawner.IsAllIdle()){

			return;
		}

		// IsMatchでで更新を回しているのでシャッフルが動いている状態のルートがあるため回避する
		// matchの結果移動とシャッフルが同時に行われるため
		if(ShuffleControl.IsInShuffle){
			return;
		}


		PieceUtils.ShuffleCtrl.IsLock = true;

		if(!isDarkness){
			isDarkness = true;
			pro.boardDarkness.On();
		}

		if(pro.boardDarkness.IsFade){
			return;
		}

		if(!isWait){
			isWait = true;

			DOVirtual.DelayedCall(0.1f , ()=>{
				pro.StateMachine.Chenge("playerCompute");
			},true);
		}
	}

	public override void OnEnter ()
	{
		isDarkness = false;
		isWait = false;
	}

	public override void OnExit ()
	{
	}

}
