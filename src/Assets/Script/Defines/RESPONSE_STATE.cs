/// <summary>
/// RESPONSE_STATE
/// </summary>
public enum RESPONSE_STATE : int {
	NONE,        //!< status値無し
	NO_RESPONSE, //!< 通信中（応答待ち）
	INVALID_JSON,//!< JSON構文エラー
	MAINTENENCE, //!< サーバメンテ中
	VERSION_UPDATE, //!< アプリエラー（アップデートを促す）
	FORCE_TO_TITLE,        //!< 強制でタイトル画面へ戻る
	FAIL_AND_RETRYABLE,    //!< リトライ可
	FAIL_AND_RETRY_PROHIBITED, //!< リトライ不可
	NORMAL, //!< 通常状態
	ASSET_BUNDLE_UPDATE, //!< AssetBundle更新を促す
}
