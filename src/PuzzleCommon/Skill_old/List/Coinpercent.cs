/*
 * Passive that sets the data manager's CoinUpPercent to m_Power.
 */
using UnityEngine;

public class CoinPercentUp : PassiveBase 
{
	public CoinPercentUp()
	{
	}
	
	public override void Setup ()
	{
		m_DataManager.CoinUpPercent = m_Power;
	}
}
