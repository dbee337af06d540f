/// <summary>
/// 爆弾の爆発範囲
/// </summary>
public enum AREA_TYPE : int {
	THREE_THREE,        //!< 0:3x3
	FIVE_FIVE,          //!< 1:5x5
}
