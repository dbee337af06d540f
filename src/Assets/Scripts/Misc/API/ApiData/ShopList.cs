/*
 * Holds a shop listing as returned by the API. ShopList pairs one period's ShopInfo header with
 * its ShopItem entries, and its Dump logs the period id and then calls each part's own Dump.
 */
using System.Collections.Generic;
using UnityEngine;


namespace ApiData
{
    public class ShopList
    {
        public int period_id { get; set; }

        public ApiData.ShopInfo shop_info { get; set; }

        public List<ApiData.ShopItem> shop_item { get; set; }

        public void Dump()
        {
            Debug.Log(period_id);
            // Both shop_info and shop_item must be set before calling Dump, because a null in
            // either throws when it is reached; an empty item list logs only the period and
            // header.
            shop_info.Dump();
            foreach (var item in shop_item)
            {
                item.Dump();
            }
        }
    }

    public class ShopInfo
    {
        public int shop_id { get; set; }

        public int type { get; set; }

        public string name { get; set; }

        public string from_date { get; set; }

        public string to_date { get; set; }
        
        public void Dump()
        {
            Debug.Log(shop_id + ", " + type + ", " + name + ", " + from_date + ", " + to_date);
        }
    }

    public class ShopItem
    {
        public int shop_id { get; set; }

        public int lineup_id { get; set; }

        public int item_id { get; set; }

        public int payment_type { get; set; }

        public int payment_num { get; set; }

        public int obj_kind { get; set; }

        public int obj_id { get; set; }

        public int obj_value { get; set; }

        public int limit { get; set; }

        public int buy { get; set; }

        public int remain { get; set; }

        public bool is_enabled { get; set; }

        public void Dump()
        {
            // Logs every field on one comma-separated line, in declaration order.
            Debug.Log(shop_id + ", " + lineup_id + ", " + item_id + ", " + payment_type + ", " + payment_num + ", " + obj_kind + ", " + obj_id + ", " + obj_value + ", " + limit + ", " + buy + ", " + remain + ", " + is_enabled);
        }
    }
}
