/*
 * Holds one friend entry or search result from the server. Property names match the response
 * fields one for one, and follower and following record the follow direction each way.
 */
namespace ApiData
{
    /// <summary>
    /// フレンド検索結果・フレンド情報
    /// </summary>
    public class FriendSearchResult
    {
        public int user_id { get; set; }
        public string crypted_user_id { get; set; }
        public string name { get; set; }
        public int level { get; set; }
        public int high_score { get; set; }
        public int front_chara_id { get; set; }
        public int front_chara_level { get; set; }
        public int evolution { get; set; }
        public string login_date { get; set; }
        public bool is_heart { get; set; }
        /// <summary> 相手にフォローされている </summary>
        public bool follower { get; set; }
        /// <summary> 相手をフォローしている </summary>
        public bool following { get; set; }
    }
}
