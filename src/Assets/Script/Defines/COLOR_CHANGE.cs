/// <summary>
/// 色変換系スキルの項目
/// </summary>
public enum COLOR_CHANGE : int {
	NONE,                   //!< 0:未設定（該当無し）
	ATTRIBUTION_COLOR,      //!< 属性色に変換
	COLOR_BOMB,             //!< レインボーに変換
	PIECE_COLOR_CHANGE_ALL, //!< 緑を全て属性色に変換
	PIECE_GREEN_CHANGE_ALL,
}
