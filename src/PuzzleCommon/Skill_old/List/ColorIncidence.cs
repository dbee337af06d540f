/*
 * Passive skill that hands its prepared power, converted to float, to the data manager as the fill
 * rate for m_TargetType.
 */
using UnityEngine;

public class ColorIncidence : PassiveBase 
{
	protected PIECE_TYPE m_TargetType;
	
	public ColorIncidence()
	{
	}
	
	public override void Setup ()
	{
		m_DataManager.SetupFillRate(m_TargetType, ToFloat(m_Power));
	}
	
	float ToFloat(int value)
	{
		return (float)value;
	}
}
