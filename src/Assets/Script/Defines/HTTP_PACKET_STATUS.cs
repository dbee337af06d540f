/// <summary>
/// HTTPパケットに格納するステータス
/// </summary>
public enum HTTP_PACKET_STATUS {
	CREATE,        //!< 生成
	REQUEST,       //!< 送信中
	TIMEOUT,       //!< タイムアウト
	ERROR,         //!< エラー
	RETRY,         //!< 再送中
	CANCEL,        //!< 送信キャンセル要求
	FORCE_CANCEL,  //!< 送信強制キャンセル
	SUCCEEDED,     //!< 送信成功
}
