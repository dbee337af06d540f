/*
 * Holds a battle's game id and banner string, and Dump logs them as "id : banner".
 */
using UnityEngine;
namespace ApiData
{
	public class BattleInfo {
		public int game_id { get; set; }
		public string banner { get; set; }

		public BattleInfo() {
		}

		public void Dump() {
			Debug.Log(this.game_id.ToString() + " : " + banner);
		}
	}
}
