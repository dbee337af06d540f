/*
 * This global alias lets every file use ItemIcon without naming the ApiData namespace.
 */
global using ItemIcon = ApiData.ItemIcon;

namespace ApiData
{
	/// <summary>
	/// 報酬・アイテムの種類 (サーバーの obj_kind)
	/// </summary>
	public enum ItemIcon
	{
		KIND_COIN = 100,
		KIND_HEART = 110,
		KIND_DIAMOND = 120,
		KIND_CHARACTER = 130,
		KIND_EVENT_POINT = 140,
		KIND_ITEM = 150,
		KIND_CHARACTER_PIECE = 160,
	}
}
