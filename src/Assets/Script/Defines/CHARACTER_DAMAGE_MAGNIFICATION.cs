/// <summary>
/// 攻撃力倍率ダメージ系スキルの項目
/// </summary>
public enum CHARACTER_DAMAGE_MAGNIFICATION : int {
	NONE,                               //!< 0:未設定（該当無し）
	CHARA_DAMAGE_MAGNIFICATION_ONCE,    //!< 単体
	CHARA_DAMAGE_MAGNIFICATION_ALL,     //!< 全体
}
