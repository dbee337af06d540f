/// <summary>
/// アイテムパワーアップ種別
/// </summary>
public enum TYPE_ITEM_POWER_UP
{
	UP_EXP		=	0,	//!< 経験値アップ
	UP_SKILL	= 	1,	//!< プラスポイントアップ
}
