/*
 * Holds one reward row for an event_id and a days count, described by the obj_kind, obj_id and
 * obj_value triple.
 */
namespace MasterData
{
	public class MstLoginBonusSpeciaReward
	{

		public int event_id
		{
			get;
			set;
		}

		public int days
		{
			get;
			set;
		}

		public int obj_kind
		{
			get;
			set;
		}

		public int obj_id
		{
			get;
			set;
		}

		public int obj_value
		{
			get;
			set;
		}

	}
}
