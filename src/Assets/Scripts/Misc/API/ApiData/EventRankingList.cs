/*
 * Holds one ranking entry's ids, category, name, enabled flag, date strings and ranking state.
 * Dump logs all eight members in declaration order, joined by " : ".
 */
using UnityEngine;
namespace ApiData
{
	public class EventRankingList {
		public int event_id { get; set; }
		public int schedule_id { get; set; }
		public int category { get; set; }
		public string name { get; set; }
		public int enabled { get; set; }
		public string from_date { get; set; }
		public string to_date { get; set; }
		public int ranking_state { get; set; }

		public EventRankingList() {
		}

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ event_id, " : ", schedule_id, " : ", category, " : ", name, " : ", enabled, " : ", from_date, " : ", to_date, " : ", ranking_state }));
		}
	}
}
