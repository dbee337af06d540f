/*
 * Holds event point progress and the next reward, which is given as a RewardItem of kind, id and
 * value. Both classes log their members through Dump.
 */
using UnityEngine;
namespace ApiData
{
	public class EventNextReward {
		public int next_point { get; set; }
		public int rest_point { get; set; }
		public int total_point { get; set; }
		public RewardItem reward { get; set; }

		public EventNextReward() {
		}

		public void Dump() {
			// total_point is not part of the logged line, and reward prints through its own
			// ToString.
			Debug.Log(string.Concat(new object[]{ next_point, " : ", rest_point, " : ", reward }));
		}
	}

	public class RewardItem {
		public int obj_kind { get; set; }
		public int obj_id { get; set; }
		public int obj_value { get; set; }

		public RewardItem() {
		}

		public void Dump() {
			Debug.Log(string.Concat(new object[]{ obj_kind, " : ", obj_id, " : ", obj_value }));
		}
	}
}
