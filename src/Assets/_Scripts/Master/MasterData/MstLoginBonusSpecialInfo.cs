/*
 * Holds one info row with id, title, continuation, and from/to dates kept as unparsed strings.
 */
namespace MasterData
{
	public class MstLoginBonusSpecialInfo
	{

		public int id
		{
			get;
			set;
		}

		public string title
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

		public int continuation
		{
			get;
			set;
		}

	}
}
