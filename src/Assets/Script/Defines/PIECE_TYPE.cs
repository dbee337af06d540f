/// <summary>
/// ピースの種類を定義したリスト
/// </summary>
public enum PIECE_TYPE : int {
	NONE = -1,          //!< -1:なし
	RED,                //!< 0:赤
	BLUE,               //!< 1:青
	GREEN,              //!< 2:緑
	YELLOW,             //!< 3:黄
	PINK,               //!< 4:ピンク
	COLOR,              //!< 5:レインボー
	TREASURE = 100,     //!< 100:宝箱
	BARRICADE,          //!< 101:障害物

	AXE = RED,                  //!< 通常ピースの先頭
	WITCH = PINK,               //!< 通常ピースの末尾
	ONE = RED,                  //!< 消去数を数えるピースの先頭
	BOSS_GLOBAL_ATTACK = PINK,  //!< 消去数を数えるピースの末尾
}
