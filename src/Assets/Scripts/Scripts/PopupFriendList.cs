/// <summary>
/// ポップアップ PopupFriendList（フレンド検索結果・フォロワーリスト）
/// </summary>
public class PopupFriendList : PopupFriendSearchResult
{
}
