/// <summary>
/// Incidence-up passive that applies m_Power to EXP pieces.
/// </summary>
public class ExpPieceUp : IncidenceUp 
{
	public ExpPieceUp()
	{
		m_Incidence = PIECE_CATEGORY.EXP;
	}
}
