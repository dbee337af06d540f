/*
 * Holds one ticket record with names, description, display and max ints.
 */
namespace MasterData
{
    public class MstTicket
    {
        public int id { get; set; }
        public string name { get; set; }
        public string count_name { get; set; }
        public string description { get; set; }
        public int display { get; set; }
        public int max { get; set; }
    }
}
