/// <summary>
/// 時間上昇系パッシブスキルの上昇先
/// </summary>
public enum TIME_PASSIVE : int {
	NONE,           //!< 0:未設定
	TIME_PLUS,      //!< 1:ゲーム時間アップ
	TIME_PIECE_UP   //!< 2:ピース（消された分）に応じて時間UP
}
