/// <summary>
/// ガシャの種類
/// </summary>
public enum TYPE_GACHA : int {
	TUTORIAL	= 1,	//!< チュートリアル
	LOW			= 10,	//!< 安ガシャ
	HIGH		= 20,	//!< 高ガシャ
	EVENT		= 30,	//!< イベントガシャ
}
