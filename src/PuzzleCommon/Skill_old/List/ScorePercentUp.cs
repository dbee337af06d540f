/*
 * Passive that sets the data manager's ScoreUpPercent to m_Power.
 */
using UnityEngine;

public class ScorePercentUp : PassiveBase 
{
	public ScorePercentUp()
	{
	}
	
	public override void Setup ()
	{
		m_DataManager.ScoreUpPercent = m_Power;
	}
}
