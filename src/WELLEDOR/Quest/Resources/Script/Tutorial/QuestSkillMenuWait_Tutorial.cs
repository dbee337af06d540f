/*
 * Waits until the skill menu animation ends, then acts only if the player confirmed. It plays the
 * cut-in sound, fires, logs and consumes the clicked hero's skill, and moves to
 * "skillPerformance". Entering the state opens the menu and locks input and hero clicks.
 */
using UnityEngine;

public class QuestSkillMenuWait_Tutorial : QuestComputeBase
{
    public QuestSkillMenuWait_Tutorial(DungeonProcess _pro) : base(_pro) { }

    public override void Update()
	{
		if(heroHolder.skillMenu.IsAnime){
			return;
		}
		if(heroHolder.skillMenu.IsOK){
			AudioManager.PlayEffect(AudioConstants.SE(SE.SE43_SKILL_CUTIN));
			PuzzleManager.instance.SkillProcess.Use(heroHolder.ClickTarget.skillInstanceId);
			pro.QuestLog.UseSkill(heroHolder.ClickTarget.baseCharaParam.id);
			heroHolder.ClickTarget.UseSkill();	// スキル使用消費
			heroHolder.ClickTarget.UpdateUI();
			// The click is cleared only after every line above has read ClickTarget.
			heroHolder.ClearClick();
			pro.StateMachine.Chenge("skillPerformance");
		}
	}
	public override void OnEnter() {
		heroHolder.skillMenu.Anime(true);
        input.Lock();
        heroHolder.ClickLock = true;
    }
}
