/*
 * Base for the older active skills, which read gauge size and power from a skill master by
 * reflection, picking the property named for the skill level. Prepare must run before Perform, and
 * the parameterless Perform copies skillValue into the power and forwards with no completion
 * callback.
 */
using System;
using UnityEngine;
	
public abstract class SkillBase : ActiveSkillBase
{
	public const float SKILL_COVER_HIDING_TIME = 1f; // スキル演出終了後、待機演出を隠すまで
	protected PuzzleManager m_PuzzleManager;
	protected MasterData.SkillMaster m_Master;
	protected int m_Level;
	protected int m_Power;
	protected int m_PlayerIndex;
	
	public abstract void Perform(NoParameterDel onSkillOver);
	public override void Perform() { m_Power = skillValue; Perform(null); }
	
	public SkillBase()
	{
		m_PuzzleManager = PuzzleManager.instance;
	}

	/// <summary>
	/// Indexed by level 1 to 6, so level 3 reads the master's lv3_charge property; PowerLevels
	/// works the same way.
	/// </summary>
	static string[] ChargeLevels = {
		string.Empty,
		"lv1_charge",
		"lv2_charge",
		"lv3_charge",
		"lv4_charge",
		"lv5_charge",
		"lv6_charge"
	};
	
	static string[] PowerLevels = {
		string.Empty,
		"lv1_power",
		"lv2_power",
		"lv3_power",
		"lv4_power",
		"lv5_power",
		"lv6_power"
	};

	public static string[] GetPowerLevels()
	{
		return PowerLevels;
	}

	public void Prepare(MasterData.SkillMaster skill, int level, int playerIndex)
	{
		m_Master      = skill;
		m_Level       = level;
		m_PlayerIndex = playerIndex;
		SetupGauge();
		SetupPower();
	}

	/// <summary>
	/// Writes the base maximum into a static per-player array before the intimidation bonus is
	/// added on top.
	/// </summary>
	void SetupGauge()
	{
		var field = ChargeLevels[m_Level];
		var property = m_Master.GetType().GetProperty(field);
		var data = property.GetValue(m_Master, null);
		PuzzleDataManager.GaugeMaxValue[m_PlayerIndex] = (int)data;

		SetupChargeUpIntimidation();
	}

	void SetupPower()
	{
		var field = PowerLevels[m_Level];
		var property = m_Master.GetType().GetProperty(field);
		var data = property.GetValue(m_Master, null);
		Debug.Log(m_Master.name + ":" + field + ":" + data);

		m_Power = (int)data;
	}


	/// <summary>
	/// With lv3_charge 30 and a charge_up top of 5, a TOP player gets 35. Positions other than TOP
	/// and BOTTOM use front, and missing intimidation data leaves the base value.
	/// </summary>
	void SetupChargeUpIntimidation()
	{
		if (PuzzleDataManager.IntimidationData == null) return;
		var chargeup = PuzzleDataManager.IntimidationData.charge_up;
		if (chargeup == null) return;
		var intimidation = 0;
		switch ((AvatarPosition)m_PlayerIndex)
		{
		case AvatarPosition.TOP:    intimidation = chargeup.top;    break;
		case AvatarPosition.BOTTOM: intimidation = chargeup.bottom; break;
		default: intimidation = chargeup.front; break;
		}
		PuzzleDataManager.GaugeMaxValue[m_PlayerIndex] += intimidation;
	}
}
