/// <summary>
/// Incidence-up passive that applies m_Power to SCORE pieces.
/// </summary>
public class ScorePieceUp : IncidenceUp 
{
	public ScorePieceUp()
	{
		m_Incidence = PIECE_CATEGORY.SCORE;
	}
}
