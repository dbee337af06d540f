namespace ApiData
{
    /// <summary>
    /// ログインボーナス
    /// </summary>
    public class LoginBonusData
    {
        public int event_id { get; set; }
        /// <summary> 種別（1:通常） </summary>
        public int type { get; set; }
        public string title { get; set; }
        /// <summary> 受け取り日数 </summary>
        public int days { get; set; }
        /// <summary> ログイン日数 </summary>
        public int login_days { get; set; }
        /// <summary> 今回の報酬 </summary>
        public Obj now { get; set; }
        /// <summary>
        /// Both dates stay as strings; nothing here parses them.
        /// </summary>
        public string from_date { get; set; }
        public string to_date { get; set; }
    }
}
