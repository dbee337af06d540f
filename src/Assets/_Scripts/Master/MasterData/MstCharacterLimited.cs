/*
 * Holds one row of id, evolve, piece, rarity and max_level ints with a no-op Dump.
 */
namespace MasterData
{
	public class MstCharacterLimited
	{

		public int id
		{
			get;
			set;
		}

		public int evolve
		{
			get;
			set;
		}

		public int piece
		{
			get;
			set;
		}

		public int rarity
		{
			get;
			set;
		}

		public int max_level
		{
			get;
			set;
		}


		public void Dump()
		{
		}

	}
}
