/// <summary>ピースの状態を定義したリスト
/// </summary>
public enum PIECE_STATUS : int {
	IDLE,           //!< ステータスを持たない
	DROPING,        //!< 消えたので落ちて来る
	MOVING,         //!< なんか移動中
	UNMATCHABLE,    //!< 衝撃波などで消えた（コンティニュー系にカウントされないよ）
	DESTROYED,      //!< 破壊された状態
}
