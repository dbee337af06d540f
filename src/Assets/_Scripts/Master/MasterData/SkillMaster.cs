/*
 * Holds one skill master row: name, text and a level cap, plus charge and power stored as six
 * separate columns, lv1 through lv6, so reading the value for a given level means picking the
 * matching lvN property.
 */
namespace MasterData
{
    public class SkillMaster
    {
        public string name { get; set; }
        public string description { get; set; }
        public int max_level { get; set; }
        public string power_text { get; set; }
        public int lv1_charge { get; set; }
        public int lv2_charge { get; set; }
        public int lv3_charge { get; set; }
        public int lv4_charge { get; set; }
        public int lv5_charge { get; set; }
        public int lv6_charge { get; set; }
        public int lv1_power { get; set; }
        public int lv2_power { get; set; }
        public int lv3_power { get; set; }
        public int lv4_power { get; set; }
        public int lv5_power { get; set; }
        public int lv6_power { get; set; }
    }
}
