/*
 * Holds one row keyed by obj_kind and rarity, with four int values named normal, silver, gold and
 * rainbow.
 */
namespace MasterData
{
	public class MstGashaEffectColor
	{

		public int obj_kind
		{
			get;
			set;
		}

		public int rarity
		{
			get;
			set;
		}

		public int normal
		{
			get;
			set;
		}

		public int silver
		{
			get;
			set;
		}

		public int gold
		{
			get;
			set;
		}

		public int rainbow
		{
			get;
			set;
		}

	}
}
