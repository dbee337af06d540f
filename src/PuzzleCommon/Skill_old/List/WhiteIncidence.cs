/// <summary>
/// Color incidence skill whose target is the PINK piece type.
/// </summary>
public class WhiteIncidence : ColorIncidence 
{
	public WhiteIncidence()
	{
		m_TargetType = PIECE_TYPE.PINK;
	}
}
