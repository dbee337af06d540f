/// <summary>
/// Color incidence skill whose target is the GREEN piece type.
/// </summary>
public class GreenIncidence : ColorIncidence 
{
	public GreenIncidence()
	{
		m_TargetType = PIECE_TYPE.GREEN;
	}
}
