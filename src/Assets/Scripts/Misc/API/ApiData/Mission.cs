namespace ApiData
{
    /// <summary>
    /// ミッション進捗
    /// </summary>
    public class MissionInfo
    {
        public int id { get; set; }
        /// <summary> 状態（2,3:達成済み） </summary>
        public int state { get; set; }
        /// <summary> 現在値 </summary>
        public int key1 { get; set; }
        /// <summary>
        /// check_2 has no meaning set out here; key1 and check_3 carry current and target.
        /// </summary>
        public int check_2 { get; set; }
        /// <summary> 目標値 </summary>
        public int check_3 { get; set; }
        /// <summary>
        /// The same three reward fields as Obj.
        /// </summary>
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    /// <summary>
    /// 達成したミッションの報酬
    /// </summary>
    public class MissionReward
    {
        /// <summary>
        /// Wraps exactly one Mission.
        /// </summary>
        public Mission mission { get; set; }
    }

    /// <summary>
    /// ミッションの内容と報酬
    /// </summary>
    public class Mission
    {
        public string text { get; set; }
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }
}
