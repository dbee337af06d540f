/// <summary>
/// Ends a tutorial wave once the treasure absorption started by OnEnter has finished animating.
/// After the final wave is cleared, it stops the timer, sets CLEAR and goes to "empty"; the
/// sub-step is raised first only when it is 6. After an earlier wave is cleared, it loads the next
/// wave's enemies, raises and saves the sub-step, and goes to "waveFirstStart". If enemies remain,
/// it saves and returns to "waveStart".
/// </summary>
public class QuestWaveEnd_Tutorial : QuestComputeBase
{
	public QuestWaveEnd_Tutorial(DungeonProcess _pro) : base(_pro) { }

	public override void Update()
	{
		if(pro.treasureSpown.IsAbsorptionAnime){
			return;
		}
		if(pro.isEnemyDeadWave){
			if(pro.IsFinalWave(pro.WaveIndex)){
				timeProcess.Stop();
                if (UserDataManager.instance.Proxy.TutorialSubStep == 6)
                {
                    OnFnish();
                }
                else
                {
                    pro.ChangeState(DungeonProcess.State.CLEAR);
                }

                pro.StateMachine.Chenge("empty");
        }
			else{
				pro.AddWaveCount();
				pro.SetWaveEnemyData(pro.WaveIndex);
				UserDataManager.instance.Proxy.TutorialSubStep++;
				pro.SaveTutorialSubStep(true);
				pro.Save (false, true);
				pro.StateMachine.Chenge("waveFirstStart");
			}
		}
		else{
			pro.SaveTutorialSubStep(true);
            pro.Save (false, true);
			pro.StateMachine.Chenge("waveStart");
		}
	}
	public override void OnEnter(){
		if(pro.isEnemyDeadWave && pro.treasureSpown.IsDrop()){
			pro.treasureSpown.TreasuAbsorptionAll();
		}
	}

	public override void OnExit() { }

    private void OnFnish()
    {
        UserDataManager.instance.Proxy.TutorialSubStep++;
        pro.ChangeState(DungeonProcess.State.CLEAR);
    }
}
