/*
 * Shop records from the server: diamond packs with a store product id and a price, coin and
 * stamina exchanges, and purchase history.
 */
namespace ApiData
{
    /// <summary>
    /// ダイヤ購入の商品
    /// </summary>
    public class PaymentListDiamond
    {
        public int id { get; set; }
        public string product_id { get; set; }
        public int price { get; set; }
        public int coin { get; set; }
        public int free_coin { get; set; }
        public string info { get; set; }
        public int sale_type { get; set; }
    }

    /// <summary>
    /// コイン交換の商品
    /// </summary>
    public class PaymentListCoin
    {
        /// <summary>
        /// PaymentListCoin and PaymentListHeart have identical fields, so only the type tells which
        /// exchange a row belongs to.
        /// </summary>
        public int id { get; set; }
        public int coin { get; set; }
        public int obj_value { get; set; }
        public string info { get; set; }
        public int sale_type { get; set; }
    }

    /// <summary>
    /// スタミナ交換の商品
    /// </summary>
    public class PaymentListHeart
    {
        public int id { get; set; }
        public int coin { get; set; }
        public int obj_value { get; set; }
        public string info { get; set; }
        public int sale_type { get; set; }
    }

    /// <summary>
    /// 購入履歴
    /// </summary>
    public class PaymentHistory
    {
        /// <summary>
        /// insert_date is kept as the raw server string and is not parsed here.
        /// </summary>
        public int num { get; set; }
        public string insert_date { get; set; }
    }
}
