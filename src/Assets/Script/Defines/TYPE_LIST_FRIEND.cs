/// <summary>
/// フレンド機能リスト種類定義
/// </summary>
public enum TYPE_LIST_FRIEND : int
{
	SEARCH    = 0,	//!< フレンド検索
	FOLLOWER  = 1,	//!< フレンド状態
}
