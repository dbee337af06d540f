/// <summary>
/// Passive id and category, valid only when both are positive.
/// </summary>
public struct PassiveSkill
{
	public int passive;
	public int category;
	
	public bool IsValid()
	{
		return passive > 0 && category > 0;
	}
}
