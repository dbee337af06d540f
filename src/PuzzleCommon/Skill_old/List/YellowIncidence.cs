/// <summary>
/// Color incidence skill whose target is the YELLOW piece type.
/// </summary>
public class YellowIncidence : ColorIncidence 
{
	public YellowIncidence()
	{
		m_TargetType = PIECE_TYPE.YELLOW;
	}
}
