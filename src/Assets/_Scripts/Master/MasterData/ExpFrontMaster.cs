/*
 * Holds one level-to-exp row that also carries a rarity value, with a console dump for inspection.
 */
using UnityEngine;

namespace MasterData
{
    public class ExpFrontMaster
    {
		public int lv { get; set; }
        public int exp { get; set; }
		public int rarity { get; set; }

        /// <summary>
        /// Only lv and exp are printed; rarity is left out of the line.
        /// </summary>
        public void Dump()
        {
            Debug.Log( lv + " : " + exp );
        }
    }
}
