/// <summary>
/// 歴史の種類
/// </summary>
public enum TYPE_HISTORY : int {
	GACHA		=	0,	//!< ガシャ
	PAYMENT		=	1,	//!< 課金
}
