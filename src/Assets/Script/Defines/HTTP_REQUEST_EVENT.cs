/// <summary>
/// HTTPリクエストイベント
/// </summary>
public enum HTTP_REQUEST_EVENT {
	ERROR,      //!< エラーで終了した
	COMPLETE    //!< 成功して終了した
}
