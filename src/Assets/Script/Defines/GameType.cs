/// <summary>
/// 起動アセットバンドルの種類
/// WebViewで使用しているので変更の際はjs側も確認すること
/// </summary>
public enum GameType
{
	TUTORIAL = 0,
	DEFAULT = 1,
	EVENT = 2,
	ADVENT = 3,
}
