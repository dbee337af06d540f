/// <summary>
/// タイトルのVFX型
/// </summary>
public enum TITLE_VFX : int {
	START     = 1,                   //!< 開始定義
	END       = 10,                  //!< 終端定義
	// 季節ごとのエフェクト
	CHRISTMAS = START + 14,          //!< クリスマス
	NEWYEAR   = CHRISTMAS+5,         //!< 年末年始
}
