/*
 * Holds one id/name pair and can log both to the Unity console.
 */
using UnityEngine;

namespace MasterData
{
    public class MstIp
    {
        public int id { get; set; }
        public string name { get; set; }

        public void Dump()
        {
            Debug.Log( id + " : " + name );
        }
    }
}
