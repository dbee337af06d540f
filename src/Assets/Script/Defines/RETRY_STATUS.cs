/// <summary>
/// リトライ状態種別
/// </summary>
public enum RETRY_STATUS {
	NONE,        //!< 待機状態
	RETRY_OK,    //!< リトライ
	CANCEL,      //!< キャンセル
	FORCE_TITLE  //!< 強制リトライ
}
