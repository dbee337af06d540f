/*
 * Holds one effect-design row selected by priority, obj_kind and rarity. Its int values come in
 * normal/rare pairs for btn, cover and pig. serif is the only group with a third value,
 * serif_srare.
 */
namespace MasterData
{
	public class MstGashaEffectDesign
	{

		public int priority
		{
			get;
			set;
		}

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

		public int btn_normal
		{
			get;
			set;
		}

		public int btn_rare
		{
			get;
			set;
		}

		public int cover_normal
		{
			get;
			set;
		}

		public int cover_rare
		{
			get;
			set;
		}

		public int pig_normal
		{
			get;
			set;
		}

		public int pig_rare
		{
			get;
			set;
		}

		public int serif_normal
		{
			get;
			set;
		}

		public int serif_rare
		{
			get;
			set;
		}

		public int serif_srare
		{
			get;
			set;
		}

	}
}
