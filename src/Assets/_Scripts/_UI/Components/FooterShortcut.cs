/// <summary>
/// 画面下のショートカットメニュー（ボタンはプレハブで各画面へつながる）
/// </summary>
public class FooterShortcut : UIShareMenu
{
}
