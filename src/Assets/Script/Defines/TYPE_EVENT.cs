/// <summary>
/// イベントの種類
/// </summary>
public enum TYPE_EVENT
{
	BATTLE		= 1,	//!< パズル
	TREASURE	= 2,	//!< 宝探し
	BINGO		= 3,	//!< ビンゴ
}
