/// <summary>
/// ピース属性を定義したリスト
/// </summary>
public enum PIECE_CATEGORY : int {
	NORMAL,             //!< 0:通常
	HLINE,              //!< 1:ラインボム（横）
	VLINE,              //!< 2:ラインボム（縦）
	AREA,               //!< 3:爆弾
	NEXT_AREA,          //!< 4:巻き込み爆発
	SPECIAL_AREA,       //!< 5:特大爆弾
	BREAKABLE_ONE_LIFE, //!< 6:ブロック（残１）
	BREAKABLE_TWO_LIFE, //!< 7:ブロック（残２）
	COIN,               //!< 8:初級者コイン
	TIME,               //!< 9:初級者タイム
	EXP,                //!< 10:初級者EXP
	SCORE,              //!< 11:初級者SCORE
	DIAGONAL            //!< 12:ライン爆弾（斜め）
}
