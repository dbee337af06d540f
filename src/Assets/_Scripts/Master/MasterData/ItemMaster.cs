/*
 * Holds one item master row; each column is a public get/set property that stays zero or null
 * until assigned.
 */
namespace MasterData
{
    public class ItemMaster
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public int attribute { get; set; }
        public int effect_value_1 { get; set; }
        public int enabled { get; set; }
        public int limit { get; set; }
    }
}
