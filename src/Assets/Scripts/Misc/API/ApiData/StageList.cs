using System.Collections.Generic;
using UnityEngine;


namespace ApiData
{
    /// <summary>
    /// Stages split by difficulty tier, one list for normal and one for hard.
    /// </summary>
    public class StageList
    {

        public List<Stage> normal { get; set; }
        public List<Stage> hard { get; set; }
    }

    /// <summary>
    /// Enemies are held in three fixed slots, enemy_id1 to enemy_id3, not in a list.
    /// </summary>
    public class Wave
    {
        public int event_id { get; set; }
        public int quest_id { get; set; }
        public int stage_id { get; set; }
        public int difficulty { get; set; }
        public int wave_id { get; set; }
        public int enemy_id1 { get; set; }
        public int enemy_id2 { get; set; }
        public int enemy_id3 { get; set; }
        public int boss { get; set; }
    }

    public class Stage
    {
        /// <summary>
        /// Cache for GetMissionId; stays null until the first call.
        /// </summary>
        private List<int> _mission_id;

        /// <summary> event_id </summary>
        public int event_id { get; set; }
        /// <summary> クエストID </summary>
        public int quest_id { get; set; }
        /// <summary> ステージID </summary>
        public int stage_id { get; set; }
        /// <summary> 難易度 </summary>
        public int difficulty { get; set; }
        /// <summary> スタミナ </summary>
        public int stamina { get; set; }
        /// <summary> 名前 </summary>
        public string name { get; set; }
        /// <summary> 主・副将の経験値と勝利メダル使用時の勝利メダル経験値合計 </summary>
        public int exp { get; set; }
        /// <summary> 友情武将の経験値 </summary>
        public int chara_exp { get; set; }
        /// <summary> 弱点属性 </summary>
        public List<int> enemy_attribute { get; set; }
        /// <summary> ドロップピース名 </summary>
        public string drop_piece { get; set; }
        /// <summary> ミッションID </summary>
        public int mission_id1 { get; set; }
        /// <summary> ミッションID </summary>
        public int mission_id2 { get; set; }
        /// <summary> ミッションID </summary>
        public int mission_id3 { get; set; }
        /// <summary> 再挑戦回数 </summary>
        public int retry { get; set; }
        /// <summary> 未プレイ </summary>
        public bool is_new { get; set; }
        /// <summary> クリア済み </summary>
        public bool is_clear { get; set; }
        /// <summary> 完全攻略済み </summary>
        public bool is_complete { get; set; }
        public List<Wave> wave { get; set; }

        /// <summary> 周回可能回数 </summary>
        public int skip_count { get; set; }

        /// <summary> 周回最大回数 </summary>
        public int max_skip_count { get; set; }

        /// <summary>
        /// ミッションのリストを返す
        /// </summary>
        public List<int> GetMissionId()
        {
            // The list is built only once. Changes to mission_id1 to mission_id3 after the first
            // call are not reflected. Every caller gets the same list instance, so editing it
            // affects all callers.
            if (_mission_id == null)
            {
                // Order is fixed: index 0 is mission_id1, 1 is mission_id2 and 2 is mission_id3.
                // Ids that were never set appear as 0.
                _mission_id = new List<int> { mission_id1 , mission_id2 , mission_id3 };
            }
            return _mission_id;
        }
    }

    /// <summary>
    /// ステージよ詳細を持つ情報
    /// </summary>
    public class DropPiece
    {
        public int character_id { get; set; }
        public string name { get; set; }
    }

    public class Reward
    {
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    public class StageMission
    {
        public DropPiece drop_piece { get; set; }
        public List<int> clear_missoin_id { get; set; }
        public Reward complete_reward { get; set; }
        public Reward first_reward { get; set; }
    }

}
