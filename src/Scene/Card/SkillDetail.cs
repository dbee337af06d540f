/*
 * Shows one skill row. SetUp writes the skill's name and description, then passes level, turn
 * count and level minus one to SetData, which writes the level and turn text and sets the
 * evolution star count.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill data.
/// </summary>
public class SkillDetail : MonoBehaviour
{
	/// <summary>
	/// スキルのレベル表示用
	/// </summary>
	[SerializeField]
	private Text textLv = null;

	/// <summary>
	/// スキル名を表示
	/// </summary>
	[SerializeField]
	private Text textSkillName = null;

	/// <summary>
	/// スキルのターンを表示
	/// </summary>
	[SerializeField]
	private Text textSkillTurn = null;

	/// <summary>
	/// スキルの効果表示用テキスト
	/// </summary>
	[SerializeField]
	private Text textSkillEffect = null;

	[SerializeField]
	private RectTransform spownEvoStar;
	UIEvolutionStar evo;
	[SerializeField]
	UIEvolutionStar evoPrefab;



	public void SetUp( MasterData.MasterSkill sm )
	{
		// Creates the star widget on the first SetUp and reuses it on later calls.
		evo = evo ?? Instantiate( evoPrefab, spownEvoStar ) as UIEvolutionStar;

		textSkillName.text = sm.name;
		textSkillEffect.text = sm.description;
		// The star count is the level minus one, e.g. a level 3 skill shows 2 stars.
		SetData( sm.lv  , sm.turn , (sm.lv -1 ));
	}

	private void SetData( int lv , int turn , int necessaryEvo )
	{
		textLv.text = lv.ToString();
		textSkillTurn.text = turn.ToString()+"ターン";
		evo.Evolution(necessaryEvo);
	
	}
}
