namespace Constants
{
	/// <summary>
	/// ガチャの支払い種別 (サーバーの payment_id)
	/// </summary>
	public enum GameCurrency
	{
		COIN			= 1000,	// コイン
		DIAMOND			= 1001,	// ダイヤ
		DIAMOND_BOUGHT	= 1002,	// 有償ダイヤ
		EVENT_POINT		= 1003,	// イベントポイント
		TICKET			= 1004,	// ガチャチケット
	}
}
