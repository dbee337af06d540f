/// <summary>
/// Incidence-up passive that applies m_Power to TIME pieces.
/// </summary>
public class TimePieceUp : IncidenceUp 
{
	public TimePieceUp()
	{
		m_Incidence = PIECE_CATEGORY.TIME;	
	}
}
