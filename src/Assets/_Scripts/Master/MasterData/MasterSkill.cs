/*
 * Holds one skill row keyed by id and lv, with type, category, text, turn, effect_value and icon
 * values.
 */
namespace MasterData
{
	public class MasterSkill
	{

		public int id
		{
			get;
			set;
		}

		public int lv
		{
			get;
			set;
		}

		public int type
		{
			get;
			set;
		}

		public int category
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

		public int turn
		{
			get;
			set;
		}

		public int effect_value
		{
			get;
			set;
		}

		public int icon
		{
			get;
			set;
		}


		/// <summary>
		/// Empty body, so it has no effect.
		/// </summary>
		public void Dump()
		{
		}

	}
}
