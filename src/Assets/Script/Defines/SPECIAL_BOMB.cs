/// <summary>
/// コンビネーション発動時に起爆される特殊なボムピース
/// </summary>
public enum SPECIAL_BOMB : int {
	NONE = -1,             //!< なし
	LINE_LINE,             //!< [横|縦]ボム
	LINE_AREA,             //!< [横|縦]ボム爆弾
	LINE_COLOR,            //!< [横|縦]ボムレインボム
	AREA_AREA,             //!< Cross爆弾
	AREA_COLOR,            //!< 爆弾レインボム
	COLOR_COLOR            //!< X Cross爆弾
}
