/// <summary>
/// Color incidence skill whose target is the RED piece type.
/// </summary>
public class RedIncidence : ColorIncidence 
{
	public RedIncidence()
	{
		m_TargetType = PIECE_TYPE.RED;
	}
}
