/*
 * Holds one skill level row pairing lv with exp, with a console dump of both values.
 */
using UnityEngine;

namespace MasterData
{
    public class ExpSkillMaster
    {
        public int lv { get; set; }
        public int exp { get; set; }

        public void Dump()
        {
            Debug.Log( lv + " : " + exp );
        }
    }
}
