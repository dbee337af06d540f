/// <summary>
/// 降臨の達成条件の種類（ApiData.Advent.type）
/// </summary>
public enum ADVENT_MODE : int {
	PIECE = 1,          //!< ピース指定
	SCORE = 2,          //!< スコア指定
}
