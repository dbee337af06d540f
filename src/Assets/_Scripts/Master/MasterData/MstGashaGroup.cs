/*
 * Holds one group record with ids, kind, event_id, pickup flag, text and appeal_news_id. from_date
 * and to_date stay raw strings; nothing here parses or compares them.
 */
namespace MasterData
{
	public class MstGashaGroup
	{

		public int id
		{
			get;
			set;
		}

		public int group_key
		{
			get;
			set;
		}

		public int kind
		{
			get;
			set;
		}

		public int event_id
		{
			get;
			set;
		}

		public int pickup
		{
			get;
			set;
		}

		public string name
		{
			get;
			set;
		}

		public string description
		{
			get;
			set;
		}

		public int appeal_news_id
		{
			get;
			set;
		}

		public string from_date
		{
			get;
			set;
		}

		public string to_date
		{
			get;
			set;
		}

	}
}
