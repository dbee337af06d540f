/*
 * Holds one event's schedule strings, rates, and display and inheritance flags. ToDate turns the
 * to_date string into a DateTime.
 */
using System.Reflection;

namespace ApiData
{
	public class EventInfo {
		public int id { get; set; }
		public int type { get; set; }
		public string name { get; set; }
		public string from_date { get; set; }
		public string to_date { get; set; }
		public string info_start { get; set; }
		public string info_end { get; set; }
		public int reward_category { get; set; }
		public int normal_rate { get; set; }
		public int rare_rate { get; set; }
		public int rare2_rate { get; set; }
		public int event_rate { get; set; }
		public string event_opt { get; set; }
		public string pickup_chara_id { get; set; }
		public int img_ver { get; set; }
		public int bg_ver { get; set; }
		public int flag_mult_front { get; set; }
		public int icon_type { get; set; }
		public int inherit_event_id { get; set; }
		public int flag_inherit_point { get; set; }
		public int flag_inherit_total_point { get; set; }

		/// <summary>
		/// ParseExact needs to_date in exactly "yyyy-MM-dd HH:mm:ss" form with a 24-hour clock. Any
		/// other shape throws FormatException, and a null string throws ArgumentNullException. The
		/// null provider means the current culture's format info is used.
		/// </summary>
		public System.DateTime ToDate() {
			return System.DateTime.ParseExact(this.to_date, "yyyy-MM-dd HH:mm:ss", null);
		}

		public void Dump() {
		}
	}
}
