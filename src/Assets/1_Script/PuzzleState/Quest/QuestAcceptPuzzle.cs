/*
 * Puzzle-input state: once the timer reports it has ended, it locks piece input, stops the timer,
 * locks enemy clicks and switches to "comboWait".
 */
using UnityEngine;

public class QuestAcceptPuzzle : QuestComputeBase{

	public QuestAcceptPuzzle(DungeonProcess _pro) : base(_pro){}


	/// <summary>
	/// Update this instance.
	/// Matchするまでに使われる
	/// </summary>
	public override void Update()
	{
		if(timeProcess.IsEnd()){
			input.Lock();
			timeProcess.Stop();
			var em = pro.GetEnemyHolder();
			em.ClickLock = true;
			pro.StateMachine.Chenge("comboWait");
		}
	}

	public override void OnEnter()
	{
	}
	public override void OnExit()
	{
	}

}
