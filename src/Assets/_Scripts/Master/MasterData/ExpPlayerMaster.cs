/*
 * Holds one player level row (lv, exp, score_bonus) and can print all three values to the Unity
 * console.
 */
using UnityEngine;

namespace MasterData
{
    public class ExpPlayerMaster
    {
        public int lv { get; set; }
        public int exp { get; set; }
		public int score_bonus { get; set; }

        public void Dump()
        {
            Debug.Log( lv + " : " + exp + " : " + score_bonus );
        }
    }
}
