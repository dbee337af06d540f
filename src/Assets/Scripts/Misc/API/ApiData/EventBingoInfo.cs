/*
 * Models bingo event data as nested records. EventBingoInfo holds a list of BingoInfo missions,
 * each with progress and a clear flag, plus group and sheet ids and a completion reward given as
 * kind, id and value. EventBingoReward holds a list of SheetInfo, each carrying its BingoReward
 * entries. Every class has a Dump that joins its members with " : " for the Unity log.
 */
using UnityEngine;
namespace ApiData
{
	public class EventBingoInfo {
		public System.Collections.Generic.List<BingoInfo> bingo_info { get; set; }
		public int comp_reward_obj_id { get; set; }
		public int comp_reward_obj_kind { get; set; }
		public int comp_reward_obj_value { get; set; }
		public int play_group_id { get; set; }
		public int play_sheet_id { get; set; }
		public System.Collections.Generic.List<int> group_list { get; set; }

		public EventBingoInfo() {
		}

		public void Dump() {
			// Lists go through string.Concat, which logs the list object's ToString rather than
			// its elements.
			Debug.Log(string.Concat(new object[]{
				bingo_info, " : ", comp_reward_obj_id, " : ", comp_reward_obj_kind, " : ", comp_reward_obj_value, " : ", play_group_id, " : ", play_sheet_id, " : ", group_list
			}));
		}
	}

	public class BingoInfo {
		public bool clear { get; set; }
		public int mission_id { get; set; }
		public string text { get; set; }
		/// <summary>
		/// current and max are kept as received; nothing here clamps current to max or derives
		/// clear from them.
		/// </summary>
		public int current { get; set; }
		public int max { get; set; }

		public BingoInfo() {
		}

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ clear, " : ", mission_id, " : ", text, " : ", current, " : ", max }));
		}
	}

	public class EventBingoReward {
		public int play_group_id { get; set; }
		public int play_sheet_id { get; set; }
		public System.Collections.Generic.List<SheetInfo> sheet_info { get; set; }

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ play_group_id, " : ", play_sheet_id, " : ", sheet_info }));
		}
	}

	public class SheetInfo {
		public string to_date { get; set; }
		public int group_id { get; set; }
		public int sheet_id { get; set; }
		public int sheet_order { get; set; }
		/// <summary>
		/// Each reward is tied to a bingo_line number and has its own clear flag.
		/// </summary>
		public System.Collections.Generic.List<BingoReward> bingo_reward { get; set; }

		public SheetInfo() {
		}

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ to_date, " : ", group_id, " : ", sheet_id, " : ", sheet_order, " : ", bingo_reward }));
		}
	}

	public class BingoReward {
		public int bingo_line { get; set; }
		public int obj_kind { get; set; }
		public int obj_id { get; set; }
		public int obj_value { get; set; }
		public bool clear { get; set; }

		public BingoReward() {
		}

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ bingo_line, " : ", obj_kind, " : ", obj_id, " : ", obj_value, " : ", clear }));
		}
	}
}
