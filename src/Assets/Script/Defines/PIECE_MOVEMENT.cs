/// <summary>
/// ピースの状態（旗振り状態）を定義したリスト
/// </summary>
public enum PIECE_MOVEMENT : int {
	IDLE,           //!< 0:停止中
	LEFT,           //!< 1:左へ動く
	RIGHT,          //!< 2:右へ動く
	UP,             //!< 3:上へ動く
	DOWN,           //!< 4:下へ動く
	BOUNCE,         //!< 5:ぶるぶる震えてる
}
