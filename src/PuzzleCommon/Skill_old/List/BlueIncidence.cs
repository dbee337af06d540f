/// <summary>
/// Color incidence skill whose target is the BLUE piece type.
/// </summary>
public class BlueIncidence : ColorIncidence 
{
	public BlueIncidence()
	{
		m_TargetType = PIECE_TYPE.BLUE;
	}
}
