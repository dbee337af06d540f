/// <summary>
/// Skill id and sub-index, valid only when both are positive.
/// </summary>
public struct ActiveSkill 
{
	public int skill;
	public int subIndex;
	
	public bool IsValid()
	{
		return skill > 0 && subIndex > 0;
	}
}
