/*
 * Holds an event's game id with its current and total points. Dump logs event_point only.
 */
using UnityEngine;
namespace ApiData
{
	public class EventPoint {
		public int game_id { get; set; }
		public int event_point { get; set; }
		public int total_point { get; set; }

		public EventPoint() {
		}

		public void Dump() {
			Debug.Log(event_point);
		}
	}
}
