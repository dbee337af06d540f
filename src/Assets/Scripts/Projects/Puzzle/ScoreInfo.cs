/*
 * Maps a match type to its base point value from a fixed table.
 */
using UnityEngine;

public class ScoreInfo
{
	public enum MATCH_TYPE
	{
		NONE		= 0,
		BONUS_ONE	= 1,
		BONUS_TWO	= 2,
		THREE		= 3,
		FOUR		= 4,
		FIVE		= 5,
		BOMB		= 100,
		COMBO		= 101,
	}

	const int BOMB_POINT_INDEX = 6;
	const int COMBO_POINT_INDEX = 7;

	/// <summary>
	/// Entries 0 to 5 line up with the NONE to FIVE enum values. Entries 6 and 7 hold the BOMB and
	/// COMBO points.
	/// </summary>
	static int[] SCORE_POINT = 
	{
		0,
		100,
		200,
		60,
		120,
		200,
		60,
		100,
	};

	/// <summary>
	/// BOMB and COMBO have values 100 and 101, so they are redirected to slots 6 and 7. The default
	/// branch uses the enum value itself as the index and relies on it lying from 0 to 5. For
	/// example, THREE gives 60 and BOMB gives 60.
	/// </summary>
	public static int GetScoreByType(MATCH_TYPE type)
	{
		int point = 0;
		switch (type)
		{
		case MATCH_TYPE.BOMB:
			point = SCORE_POINT[BOMB_POINT_INDEX];
			break;
		case MATCH_TYPE.COMBO:
			point = SCORE_POINT[COMBO_POINT_INDEX];
			break;
		default:
			point = SCORE_POINT[(int)type];
			break;
		}
		return point;
	}
}
