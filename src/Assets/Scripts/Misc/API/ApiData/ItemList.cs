/*
 * One held item id and its count, as the server returns it.
 */
namespace ApiData
{
    /// <summary>
    /// 所持アイテム
    /// </summary>
    public class ItemList
    {
        public int item_id { get; set; }
        public int num { get; set; }
    }
}
