/*
 * Holds an enemy's id, name, coin, hp, character id and evolution. Setup fills four of them from a
 * master record, and Dump logs all six.
 */
using UnityEngine;
namespace ApiData
{
	public class EnemyData {
		public int id { get; set; }
		public string name { get; set; }
		public int coin { get; set; }
		public int hp { get; set; }
		public int chara_id { get; set; }
		public int evolution { get; set; }

		public EnemyData() {
		}

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ id, " : ", name, " : ", coin, " : ", hp, " : ", chara_id, " : ", evolution }));
		}

		/// <summary>
		/// chara_id and evolution are not touched here, so they keep whatever values they had
		/// before Setup.
		/// </summary>
		public void Setup(MasterData.EnemyMaster master) {
			this.id = master.id;
			this.name = master.name;
			this.coin = master.coin;
			this.hp = master.hp;
		}
	}
}
