/// <summary>
/// キャラクターの並び替え・絞り込みの設定値
/// </summary>
public static class SortScreen
{
	/// <summary>絞り込みを実行したか</summary>
	public enum ExecSearchState
	{
		NO_EXEC,
		EXEC,
	}

	/// <summary>並び替えの基準</summary>
	public enum Sort
	{
		LEVEL,
	}

	/// <summary>並び順</summary>
	public enum Order
	{
		DESC,
	}
}
