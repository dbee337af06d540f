/*
 * Holds one id/name/value/comment row, with value kept as a string whatever it holds.
 */
using UnityEngine;

namespace MasterData
{
    public class MstServerConfig
    {
        public int id { get; set; }
        public string name { get; set; }
        public string value { get; set; }
        public string comment { get; set; }

        /// <summary>
        /// Uses Debug.LogError, so the row shows at error level in the Unity console, fields joined
        /// by ", ".
        /// </summary>
        public void Dump()
        {
            Debug.LogError( id + ", " + name + ", " + value + ", " + comment );
        }
    }
}
