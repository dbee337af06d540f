/*
 * One ranking row, and the wrapper for the player's own row in an event ranking, which reuses
 * RankingFriend under my.
 */
namespace ApiData
{
    /// <summary>
    /// ランキングの1行
    /// </summary>
    public class RankingFriend
    {
        public int user_id { get; set; }
        public string name { get; set; }
        public int rank { get; set; }
        public int score { get; set; }
        public int front_chara_id { get; set; }
        public int front_evolution { get; set; }
    }

    /// <summary>
    /// イベントでの自分の順位
    /// </summary>
    public class MyEventRanks
    {
        public RankingFriend my { get; set; }
    }
}
