/*
 * Holds one set of global settings as plain properties with no logic: mostly int values, three
 * bool flags, and two strings. vfx_control_ids is kept as a single unparsed string, so any
 * splitting into separate ids happens elsewhere.
 */
namespace MasterData
{
    public class GlobalDataMaster
    {
        public int time_recover_heart { get; set; }
        public int limit_buy_diamond { get; set; }
        public int limit_draw_search_friend { get; set; }
        public int limit_draw_follower { get; set; }
		public int asset_unload_platform { get; set; }
		public int num_view_history { get; set; }
        public string vfx_control_ids { get; set; }
		public bool IsSetDataSave { get; set; }
		public string reporter_user { get; set; }
		public bool IsSetRoundOne { get; set; }
		public bool IsTapJoy { get; set; }
		public int piece_recover_time { get; set; }
    }
}
