/*
 * Opening state. OnEnter plays the start sound and the START cut-in, then uses DOTween delayed
 * calls to play the start voice after 1 s and the puzzle BGM after 4.5 s. Update waits until the
 * cut-in's completion callback sets isCutinEnd, then switches to "waveFirstStart".
 */
using UnityEngine;
using DG.Tweening;

public class QuestOpening : QuestComputeBase {
	protected bool isCutinEnd;

	public QuestOpening(DungeonProcess _pro) : base(_pro){}
	public override void Update()
	{
		if(isCutinEnd){
			pro.StateMachine.Chenge("waveFirstStart");
		}
	}
	// 終わり方が大事
	public override void OnEnter()
	{
		isCutinEnd = false;
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE41_PUZZLE_START));
		Debug.Log("ほげパズル開始");
		var hierarchyCutin = cutinProcess.GetHierarchyCutin(QUEST_CUTIN_ID.START);
        hierarchyCutin.transform.GetChild(0).GetComponent<Animator>().SetBool("IsStart", true);
        hierarchyCutin.Play(() => {
            Debug.Log("クエスト開始開始");
			isCutinEnd = true;
        });

		// パズル開始音
		DOVirtual.DelayedCall(1f, () => {
			AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.PUZZLE_START));
		}, true);

		// パズルBGM
		DOVirtual.DelayedCall(4.5f, () => {
			AudioManager.PlayStream(0,AudioConstants.BGM(BGM.PUZZLE));
		}, true);
	}
	public override void OnExit()
	{
	}
}
