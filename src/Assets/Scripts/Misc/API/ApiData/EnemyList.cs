/*
 * Holds one enemy-list entry: text targets, numeric target values, reward and difficulty fields,
 * and two integer lists. Dump writes most of the scalar members to the Unity log, joined by " : ".
 */
using UnityEngine;
namespace ApiData
{
	public class EnemyList {
		public int advent_id { get; set; }
		public string description { get; set; }
		public int difficulty { get; set; }
		public int enemy_id { get; set; }
		public int gift_id { get; set; }
		public int heart { get; set; }
		public string name { get; set; }
		public string target_1 { get; set; }
		public string target_2 { get; set; }
		public string target_3 { get; set; }
		public string difficulty_img { get; set; }
		public int difficulty_img_ver { get; set; }
		public int target_type { get; set; }
		public int target_value_1 { get; set; }
		public int target_value_2 { get; set; }
		public int target_value_3 { get; set; }
		public System.Collections.Generic.List<int> chargeup_list { get; set; }
		public System.Collections.Generic.List<int> timeloss_list { get; set; }
		public int chargeup_value { get; set; }

		public EnemyList() {
		}

		/// <summary>
		/// difficulty_img, difficulty_img_ver, both lists and chargeup_value are left out of the
		/// logged line. The other members appear in declaration order, from advent_id to
		/// target_value_3.
		/// </summary>
		public void Dump() {
			Debug.Log(string.Concat(new object[]{
				advent_id, " : ", description, " : ", difficulty, " : ", enemy_id, " : ", gift_id, " : ", heart, " : ", name, " : ", target_1, " : ", target_2, " : ", target_3, " : ", target_type, " : ", target_value_1, " : ", target_value_2, " : ", target_value_3
			}));
		}
	}
}
