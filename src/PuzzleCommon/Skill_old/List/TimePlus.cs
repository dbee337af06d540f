/*
 * Passive that writes m_Power into the static PuzzleDataManager.BonusTime.
 */
using UnityEngine;

public class TimePlus : PassiveBase 
{
	public TimePlus()
	{
	}
	
	public override void Setup ()
	{
		PuzzleDataManager.BonusTime = m_Power;
	}
}
