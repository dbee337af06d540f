/// <summary>
/// 拡張タイプの種類
/// </summary>
public enum TYPE_SALE : int {
	SALE		=	1,	//!< ダイヤモンド増加
}
