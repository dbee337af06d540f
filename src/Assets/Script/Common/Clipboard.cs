/// <summary>
/// クリップボード
/// </summary>
public static class Clipboard
{
	/// <summary>コピーされている文字列</summary>
	public static string Text { get; private set; }

	public static void Copy(string text)
	{
		Text = text;
	}
}
