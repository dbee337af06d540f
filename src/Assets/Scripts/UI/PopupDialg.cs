/// <summary>
/// ダイアログ
/// </summary>
public class PopupDialg
{
	/// <summary>
	/// ダイアログの種類（PopupCommon.Type と同じ並び）
	/// </summary>
	public enum DIALOG_TYPE
	{
		NOMAL,
	}
}
