/*
 * Opens the hero skill menu on entry with board input and hero clicks locked, then waits for its
 * animation to end. OK plays a sound, fires the clicked hero's skill, logs and applies it, and
 * goes to "skillPerformance", while Cancel returns to "inputWait".
 */
using PuzzleConstants;

public class QuestSkillMenuWait : QuestComputeBase
{
	public QuestSkillMenuWait( DungeonProcess _pro ) : base( _pro )
	{

	}

	public override void Update()
	{
		//アニメ中か
		if( heroHolder.skillMenu.IsAnime ) { return; }

		//OKだったか
		if( heroHolder.skillMenu.IsOK )
		{
			AudioManager.PlayEffect( AudioConstants.SE( SE.SE43_SKILL_CUTIN ), 1.0f, 128 );

			//スキルの発動
			int skillInstanceId = heroHolder.ClickTarget.skillInstanceId;
			// Every read of ClickTarget must happen before ClearClick below, since that clears the
			// selection.
			PuzzleManager.instance.SkillProcess.Use( skillInstanceId );

			//ログ吐く
			pro.QuestLog.UseSkill( heroHolder.ClickTarget.baseCharaParam.id );

			//クライアント計算
			heroHolder.ClickTarget.UseSkill();

			// UIの更新.
			heroHolder.ClickTarget.UpdateUI();

			// クリック解除.
			heroHolder.ClearClick();

			//スキル演出へ
			pro.StateMachine.Chenge( "skillPerformance" );
		}

		//キャンセルされた場合には
		if( heroHolder.skillMenu.IsCancell )
		{
			// Both results are tested in the same frame without else, so the menu is expected to
			// report only one of them.
			pro.StateMachine.Chenge( "inputWait" );
		}
	}

	public override void OnEnter()
	{
		heroHolder.skillMenu.Anime( true );
		input.Lock();
		heroHolder.ClickLock = true;
	}

	public override void OnExit()
	{

	}
}
