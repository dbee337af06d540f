/*
 * Quest list rows from the server, with new, cleared and complete flags and the enemy attribute
 * ids for each quest, plus the number of skip tickets held.
 */
using System.Collections.Generic;

namespace ApiData
{
    /// <summary>
    /// クエスト一覧
    /// </summary>
    public class QuestList
    {
        public int event_id { get; set; }
        public int quest_id { get; set; }
        public string quest_name { get; set; }
        public List<int> enemy_attribute { get; set; }
        public bool is_new { get; set; }
        public bool is_clear { get; set; }
        public bool is_complete { get; set; }
    }

    /// <summary>
    /// スキップチケット
    /// </summary>
    public class QuestTicketList
    {
        public int num { get; set; }
    }
}
