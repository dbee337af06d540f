/// <summary>
/// クエスト結果の評価
/// </summary>
public enum GAME_STATUS
{
	BAD,
	GOOD,
	GREAT,
	EXCELLENT,
}
