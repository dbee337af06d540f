/*
 * Holds one character record as public get/set properties and nothing else, with no validation or
 * defaults beyond the C# ones (0 for int, null for string); voice_set_id is stored as a string
 * while voice_ver is an int.
 */
namespace MasterData
{
    public class CharacterMaster
    {
		public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int person_id { get; set; }
        public int rarity { get; set; }
        public int attribute { get; set; }
        public int skill_id { get; set; }
        public int base_max_level { get; set; }
        public int base_hp { get; set; }
        public int base_attack { get; set; }
        public int base_recovery { get; set; }
		public int type { get; set; }
		public int attribution { get; set; }
		public int max_level { get; set; }
		public int flip { get; set; }
		public int score_bonus { get; set; }
		public int control_id { get; set; }
        public string voice_set_id { get; set; }
		public int event_id { get; set; }
		public int voice_ver { get; set; }
	}
}
