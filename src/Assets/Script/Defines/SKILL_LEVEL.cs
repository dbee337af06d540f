/// <summary>
/// スキルレベルの種類
/// </summary>
public enum SKILL_LEVEL : int {
	/// <summary>
	/// Values are implicit, counting up from 0 to 6 at LEVEL_SIX.
	/// </summary>
	NONE,            //!< 0
	LEVEL_ONE,       //!< 1
	LEVEL_TWO,       //!< 2
	LEVEL_THREE,     //!< 3
	LEVEL_FOUR,      //!< 4
	LEVEL_FIVE,      //!< 5
	LEVEL_SIX        //!< 6
}
