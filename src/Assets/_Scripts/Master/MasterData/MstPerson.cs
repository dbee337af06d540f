/*
 * Holds one person record and can log all five of its properties to the Unity console.
 */
using UnityEngine;

namespace MasterData
{
    public class MstPerson
    {
        public int id { get; set; }
        public string name { get; set; }
        public int sex { get; set; }
        public int ip_id { get; set; }
		public string description { get; set; }

        /// <summary>
        /// Output order is id, name, sex, ip_id, description, joined by " : ".
        /// </summary>
        public void Dump()
        {
            Debug.Log( id + " : " + name + " : " + sex + " : " + ip_id + " : " + description );
        }
    }
}
