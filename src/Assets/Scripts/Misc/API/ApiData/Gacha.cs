/*
 * Server data shapes for gacha: the gacha list with pickup characters, draw results, bonus gifts,
 * history and tickets. Only GachaList has logic. It parses its from_date and to_date strings in
 * the fixed "yyyy-MM-dd HH:mm:ss" format to decide whether the gacha is open now.
 */
using System;
using System.Collections.Generic;

namespace ApiData
{
    /// <summary>
    /// ガシャ一覧
    /// </summary>
    public class GachaList
    {
        public int id { get; set; }
        public int group_id { get; set; }
        public string name { get; set; }
        /// <summary> 回数 </summary>
        public int num { get; set; }
        public int step { get; set; }
        /// <summary>
        /// Compare this value with Constants.GameCurrency, whose comment calls it the server's
        /// payment_id; for example, 1001 is diamonds.
        /// </summary>
        public int payment_id { get; set; }
        public int payment_num { get; set; }
        /// <summary> バナーのバージョン </summary>
        public int pickup { get; set; }
        public List<PickupIdList> pickup_id_list { get; set; }
        public int event_id { get; set; }
        public int enabled { get; set; }
        public string from_date { get; set; }
        public string to_date { get; set; }

        public DateTime ToDate()
        {
            // A null provider means the current culture is used. A null to_date, or one in any
            // other format, throws. The result has unspecified kind and is compared against the
            // local DateTime.Now.
            return DateTime.ParseExact(to_date, "yyyy-MM-dd HH:mm:ss", null);
        }

        /// <summary> 開催期間中か </summary>
        public bool ComputePeriod()
        {
            DateTime now = DateTime.Now;
            // The period is half-open. With from_date at 10:00:00 and to_date at 12:00:00, both
            // 10:00:00 and 11:59:59 count as open, and 12:00:00 does not.
            return DateTime.ParseExact(from_date, "yyyy-MM-dd HH:mm:ss", null) <= now && now < ToDate();
        }
    }

    /// <summary>
    /// ピックアップキャラクター
    /// </summary>
    public class PickupIdList
    {
        public int chara_id { get; set; }
        public int max_hp { get; set; }
        public int max_attack { get; set; }
        public int max_recovery { get; set; }
    }

    /// <summary>
    /// ガシャ結果
    /// </summary>
    public class GachaResult
    {
        public int chara_id { get; set; }
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
        /// <summary> 所持済み（1:所持済み） </summary>
        public int exist { get; set; }
        /// <summary> カプセルの色（クライアントで決める） </summary>
        public int colorIndex { get; set; }
    }

    /// <summary>
    /// ガシャのおまけ
    /// </summary>
    public class GachaGift
    {
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    /// <summary>
    /// ガシャ履歴
    /// </summary>
    public class GachaHistory
    {
        public int gasha_id { get; set; }
        public string name { get; set; }
        public int num { get; set; }
        public string insert_date { get; set; }
        public List<GachaHistoryItem> item { get; set; }
    }

    public class GachaHistoryItem
    {
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    /// <summary>
    /// ガシャチケット
    /// </summary>
    public class GashaTicketList
    {
        public int item_id { get; set; }
        public int num { get; set; }
    }
}
