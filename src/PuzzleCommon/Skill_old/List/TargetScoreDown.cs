/*
 * Passive that, when the timer starts, plays the target-score-down effect with the enemy count and
 * a label such as "-10%" for m_Power 10.
 */
using UnityEngine;

public class TargetScoreDown : PassiveBase 
{
	public TargetScoreDown()
	{
	}
	
	public override void Setup ()
	{
		PuzzleManager.instance.TimeProcessor.OnTimeStart += new NoParameterDel(()=>{
		});
		
		PuzzleManager.instance.TimeProcessor.OnTimeStart += () =>
		{
			PuzzleManager.instance.EffectManager.PlayTargetScoreDownEffect(UserDataManager.instance.Proxy.Enemies.Count, "-" + m_Power + "%");
		};
	}
}
