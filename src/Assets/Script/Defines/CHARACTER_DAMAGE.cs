/// <summary>
/// 固定ダメージ系スキルの項目
/// </summary>
public enum CHARACTER_DAMAGE : int {
	NONE,               //!< 0:未設定（該当無し）
	CHARA_DAMAGE_ONCE,  //!< 単体
	CHARA_DAMAGE_ALL,   //!< 全体
}
