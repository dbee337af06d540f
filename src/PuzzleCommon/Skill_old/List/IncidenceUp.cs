/// <summary>
/// Base for category boosts: Setup passes the subclass's m_Incidence and m_Power to SetupIncidence.
/// </summary>
public class IncidenceUp : PassiveBase 
{
	protected PIECE_CATEGORY m_Incidence;
	public IncidenceUp()
	{
	}
	
	public override void Setup ()
	{
		m_DataManager.SetupIncidence(m_Incidence, m_Power);
	}
}
