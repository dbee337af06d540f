/*
 * Holds one mission row of text plus three int values: type, val and attribute.
 */
namespace MasterData
{
    public class MstStageMission
    {
        public int id { get; set; }
        public string mission_txt { get; set; }
        public int mission_type { get; set; }
        public int mission_val { get; set; }
        public int mission_attribute { get; set; }
    }
}
