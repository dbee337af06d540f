/*
 * Holds one enemy record as public properties and can print it to the Unity console for
 * inspection.
 */
using UnityEngine;

namespace MasterData
{
    public class EnemyMaster
    {
        public int id { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public int hp { get; set; }
        public int coin { get; set; }
        public string file_name { get; set; }
        public int control_id { get; set; }

        /// <summary>
        /// Logs all seven properties on one line, in declaration order, separated by " : ".
        /// </summary>
        public void Dump()
        {
            Debug.Log( id + " : " + name + " : " + type + " : " + hp + " : " + coin + " : " + file_name + " : " + control_id );
        }
    }
}
