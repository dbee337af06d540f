using UnityEngine;

public class ColorIncidence : PassiveBase 
{
	protected PIECE_TYPE m_TargetType;
	
	public ColorIncidence()
	{
	}
	
	public override void Setup ()
	{
		m_DataManager.SetupFillRate(m_TargetType, X(m_Power));
	}
	
	float X(int value)
	{
		return (float)value;
	}
}
