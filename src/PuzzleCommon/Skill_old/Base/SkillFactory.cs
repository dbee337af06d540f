/*
 * Turns an ActiveSkill into skill logic by class name. Invalid input yields EmptyPuzzleSkill.
 * Otherwise the skill number picks an enum type from BASESKILL_TYPE, subIndex picks a member of
 * that enum, and the member name, lowercased then Pascal-cased, is instantiated as an
 * ActiveSkillBase.
 */
using MasterData;
using System;
using UnityEngine;

public class SkillFactory
{
	enum BASE_SKILL
	{
		NONE = 0,
		RANDOM_BURST = 1, 				// 対象の色をランダムに出現させるスキル
		COLOR_CHANGE = 2, 				// 対象の色を正しい色にするスキル
		PIECE_CHANGE = 3,				// 対象のピースを別の色にするスキル
		COLOR_CONVERT_MULTIPLE = 4, 	// 対象の色をその他全ての色に変えるスキル
		CHARACTER_DAMAGE = 5, 			// 自分のキャラタイプと同じ属性のピースを消すとダメージ
		CHARACTER_DAMAGE_MAGNIFICATION = 6,
	}

	private static object[] BASESKILL_TYPE = new object[]
	{
		BASE_SKILL.NONE, RANDOM_BURST.NONE, COLOR_CHANGE.NONE, PIECE_CHANGE.NONE, COLOR_CONVERT_MULTIPLE.NONE, CHARACTER_DAMAGE.NONE, CHARACTER_DAMAGE_MAGNIFICATION.NONE
	};
	
	public SkillFactory() {}

	public ActiveSkillBase CreateActiveSkillLogic(ActiveSkill activeSkill)
	{
		if(!activeSkill.IsValid())
			return new EmptyPuzzleSkill();
		
		var skillName = GetSkillClass(activeSkill.skill, activeSkill.subIndex, BASESKILL_TYPE);
		
		return Utility.StringToInstance<ActiveSkillBase>(skillName);
	}

	private string GetSkillClass(int type, int subIndex, object[] types)
	{
		try
		{
			// Parsing NONE serves only to get the enum type held at types[type]; an out-of-range
			// index throws here and lands in the catch.
			object nullValue  = Enum.Parse(types[type].GetType(), "NONE");
			Type   nullType   = nullValue.GetType();
			object blockType  = Enum.Parse(nullType, subIndex.ToString());
			return MasterData.Utility.ToPascalCase(blockType.ToString().ToLower());
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
			// On any failure the class name is empty, which then goes to StringToInstance.
			return string.Empty;
		}
	}

	
}
