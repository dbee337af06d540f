/*
 * Starts a wave with its cut-in and decides what follows it. Only when the tutorial sub-step is 1
 * does it load the quest sequence prefab onto the game canvas and run it before the wave begins.
 * Otherwise the cut-in leads straight to "waveStart".
 */
using UnityEngine;

/// <summary>
/// イベント画像表示
/// </summary>
public class QuestWaveFirstStart_Tutorial : QuestWaveFirstStart
{
    private TutorialSequence sequence1;

	public QuestWaveFirstStart_Tutorial(DungeonProcess _pro) : base(_pro) { }

    public override void OnEnter()
	{
        // チュートリアルの時だけ
        var execute = UserDataManager.instance.Proxy.TutorialSubStep == 1;

        if (execute)
        {
            sequence1 = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Quest_Sequence1").GetComponent<TutorialSequence>();
            sequence1.transform.SetParent(pro.gameCanvas, false);
            // NextSequence is the completion callback of the sequence.
            cbShowEnemy = () => sequence1.Execute(NextSequence, null);
        }
        else
        {
            cbShowEnemy = () => pro.StateMachine.Chenge("waveStart");
        }
        
        Cutin();
    }

	public override void OnExit() { }

    //クエストの立ち上げ時にキャラウィンドウに話しかける
    public void NextSequence()
    {
        // Setting the sub-step to 2 and saving it keeps OnEnter from running the sequence again on
        // a later wave start.
        UserDataManager.instance.Proxy.TutorialSubStep = 2;
        pro.SaveTutorialSubStep(true);
        pro.StateMachine.Chenge("waveStart");
    }
}
