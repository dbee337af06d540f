/*
 * Holds one character record with the same id-to-base_recovery properties as CharacterMaster, plus
 * an adjective string and without CharacterMaster's later fields.
 */
namespace MasterData
{
	public class MasterCharcter
	{

		public int id
		{
			get;
			set;
		}

		public string name
		{
			get;
			set;
		}

		public string adjective
		{
			get;
			set;
		}

		public string description
		{
			get;
			set;
		}

		public int person_id
		{
			get;
			set;
		}

		public int rarity
		{
			get;
			set;
		}

		public int attribute
		{
			get;
			set;
		}

		public int skill_id
		{
			get;
			set;
		}

		public int base_max_level
		{
			get;
			set;
		}

		public int base_hp
		{
			get;
			set;
		}

		public int base_attack
		{
			get;
			set;
		}

		public int base_recovery
		{
			get;
			set;
		}


		/// <summary>
		/// Empty body, so calling it prints and changes nothing.
		/// </summary>
		public void Dump()
		{
		}

	}
}
