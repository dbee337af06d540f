/*
 * Holds one id/title/description row; Dump has an empty body.
 */
namespace MasterData
{
	public class MstTips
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

		public string description
		{
			get;
			set;
		}


		public void Dump()
		{
		}

	}
}
