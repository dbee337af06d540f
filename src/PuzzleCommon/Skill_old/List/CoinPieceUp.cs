/// <summary>
/// Incidence-up passive that applies m_Power to COIN pieces.
/// </summary>
public class CoinPieceUp : IncidenceUp 
{
	public CoinPieceUp()
	{
		m_Incidence = PIECE_CATEGORY.COIN;
	}
}
