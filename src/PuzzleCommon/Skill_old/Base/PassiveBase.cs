/*
 * Base for passive skills. The constructor takes the puzzle data manager, so
 * PuzzleManager.instance must already exist, and Prepare stores the skill master and level and
 * reads the power for that level.
 */
using UnityEngine;

public abstract class PassiveBase : Base.Object
{
	protected MasterData.SkillMaster m_Master;
	protected int m_Level;
	protected int m_Power;
	protected PuzzleDataManager m_DataManager;
	
	public PassiveBase()
	{
		m_DataManager = PuzzleManager.instance.DataManager;
	}
	
	public abstract void Setup();

	public void Prepare(MasterData.SkillMaster skill, int level)
	{
		m_Master = skill;
		m_Level  = level;
		SetupPower();
	}

	void SetupPower()
	{
		var field = SkillBase.GetPowerLevels()[m_Level];
		var property = m_Master.GetType().GetProperty(field);
		var data = property.GetValue(m_Master, null);

		Debug.Log(m_Master.name + ":" + field + ":" + data);

		m_Power = (int)data;
	}
}
