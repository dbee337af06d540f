/*
 * Holds one mission record as plain properties with no logic. check_1 to check_3 are three
 * separate ints, not a list. The reward uses the same obj_kind, obj_id, obj_value triple as the
 * login-bonus and quest-stage rows. The dates stay unparsed strings.
 */
namespace MasterData
{
    public class MstMission
    {
		public int id { get; set; }
        public int game_id { get; set; }
        public int category { get; set; }
        public string text { get; set; }
        public int control_id { get; set; }
        public int check_1 { get; set; }
        public int check_2 { get; set; }
        public int check_3 { get; set; }
        public int target_id { get; set; }
        public string from_date { get; set; }
        public string to_date { get; set; }
		public int obj_kind { get; set; }
		public int obj_id { get; set; }
		public int obj_value { get; set; }
		public int clear_id { get; set; }
    }
}
