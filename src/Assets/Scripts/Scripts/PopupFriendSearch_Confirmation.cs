/// <summary>
/// ポップアップ PopupFriendSearch_Confirmation（フレンド登録の確認）
/// </summary>
public class PopupFriendSearch_Confirmation : PopupFriendSearchedConfirm
{
}
