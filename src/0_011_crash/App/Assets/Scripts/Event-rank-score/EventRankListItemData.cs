using ApiData;

// 処理場所にてイベントランキングから呼び出し
public class EventRankListItemData : EndlessListItemData
{
    public RankingFriend RankingFriend;

    public EventRankListItemData(RankingFriend rf)
    {
        this.RankingFriend = rf;
    }

    /// <summary>
    /// ランキングで使われているユーザーID
    /// User ID used in ranking
    /// </summary>
    public int ID
    {
        get { return this.RankingFriend.user_id; }
    }

    /// <summary>
    /// ユーザー名
    /// user name
    /// </summary>
    public string Name
    {
        get { return this.RankingFriend.name; }
    }

    /// <summary>
    /// 順位
    /// rank
    /// </summary>
    public int Ranking
    {
        get { return this.RankingFriend.rank; }
    }

    /// <summary>
    /// イベントコイン
    /// event coin
    /// </summary>
    public int EventCoin
    {
        get { return this.RankingFriend.score; }
    }

    /// <summary>
    /// 一番最初のキャラクター
    /// Very first character
    /// </summary>
    public int FrontCharaID
    {
        get { return this.RankingFriend.front_chara_id; }
    }

    /// <summary>
    /// 一番最初のキャラクターは進化しているか
    /// Is the first character evolving?
    /// </summary>
    public bool IsFrontEvolution
    {
        get { return this.RankingFriend.front_evolution > 0; }
    }

    public override int GetID()
    {
        return ID;
    }

    public FriendSearchResult ToFriendSearchResult()
    {
        return new FriendSearchResult()
        {
            name = RankingFriend.name,
            high_score = RankingFriend.score,
            front_chara_id = RankingFriend.front_chara_id,
            evolution = RankingFriend.front_evolution,
            user_id = RankingFriend.user_id
        };
    }
}
