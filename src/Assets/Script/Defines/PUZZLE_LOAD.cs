namespace PuzzleConstants
{
	/// <summary>
	/// 中断データ（PUZZLE_LOAD）のstatus
	/// </summary>
	public enum PUZZLE_LOAD : int {
		COMBO_WAITING = 2,	//!< パズル操作中に中断（QUEST_RESTORATION_STATE.ACCEPT_PUZZLEで保存）
	}
}
