/// <summary>
/// 確率上昇系パッシブスキルの上昇先
/// </summary>
public enum INCIDENCE_PASSIVE : int {
	NONE,              //!< 0:未設定
	RED_INCIDENCE,     //!< 1:赤ピース出現確率アップ
	WHITE_INCIDENCE,   //!< 2:白ピース出現確率アップ
	YELLOW_INCIDENCE,  //!< 3:黄ピース出現確率アップ
	BLUE_INCIDENCE,    //!< 4:青ピース出現確率アップ
	GREEN_INCIDENCE,   //!< 5:緑ピース出現確率アップ
	PURPLE_INCIDENCE,  //!< 6:紫ピース出現確率アップ
	LINE_BOMB_APPEAR,  //!< 7:（縦＆横）ライン爆弾出現確率アップ
	AREA_BOMB_APPEAR,  //!< 8:爆弾出現確率アップ
	COLOR_BOMB_APPEAR  //!< 9:レインボー爆弾出現確率アップ
}
