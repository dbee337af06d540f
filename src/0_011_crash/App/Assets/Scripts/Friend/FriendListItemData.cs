using ApiData;

public class FriendListItemData : EndlessListItemData
{
    public ApiData.FriendSearchResult FriendSearchResult;

    public FriendListItemData( ApiData.FriendSearchResult rf)
    {
        FriendSearchResult = rf;
    }

    /// <summary>
    /// ランキングで使われているユーザーID
    /// User ID used in ranking
    /// </summary>
    public int ID
    {
        get { return this.FriendSearchResult.user_id; }
    }

    /// <summary>
    /// ユーザー名
    /// user name
    /// </summary>
    public string Name
    {
        get { return this.FriendSearchResult.name; }
    }

    public override int GetID()
    {
        return ID;
    }
}
