/*
 * Holds one quest stage record and turns its comma-separated drop_piece text into a cached list of
 * ints on request. GetPieces is the only public way in; it hands off to ConvertDropPieces, which
 * parses on the first call and then reuses drop_pieces_parse. Because nothing clears that cache,
 * changing drop_piece after the first GetPieces call does not change the list returned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MasterData
{
    public class MstQuestStage
    {
        public int event_id { get; set; }
        public int quest_id { get; set; }
        public int stage_id { get; set; }
        public int difficulty { get; set; }
        public int stamina { get; set; }
        public string name { get; set; }
        public int exp { get; set; }
        public int chara_exp { get; set; }
        public string enemy_attribute { get; set; }
        public string drop_piece { get; set; }
        public int mission_id1 { get; set; }
        public int mission_id2 { get; set; }
        public int mission_id3 { get; set; }
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
        public int retry { get; set; }

        /// <summary>
        /// Returns null when drop_piece is null or empty, otherwise the cached list; callers get
        /// the same List instance each time, so editing it edits the cache.
        /// </summary>
        public List<int> GetPieces()
        {
            return ConvertDropPieces();
        }

        private List<int> ConvertDropPieces()
        {
            // The empty check runs before the cache check, so an empty drop_piece always yields
            // null and never an empty list.
            if ( string.IsNullOrEmpty( drop_piece ) )
            {
                return null;
            }

            // Parsing happens only once per object; for example "3,7,12" becomes [3, 7, 12] on the
            // first call and is reused afterwards.
            if ( drop_pieces_parse == null )
            {
                var temp = drop_piece.Split( ',' );
                drop_pieces_parse = new List<int>();
                foreach ( var t in temp )
                {
                    // int.Parse throws FormatException on any token that is not an integer, such
                    // as the empty token "1,,2" produces, and no list is returned then.
                    drop_pieces_parse.Add( int.Parse( t ) );
                }
            }
            return drop_pieces_parse;
        }

        /// <summary>
        /// Null until the first successful parse of a non-empty drop_piece.
        /// </summary>
        private List<int> drop_pieces_parse;

        public void Dump()
        {
            var names = "";
            var fields = this.GetType().GetFields();
            foreach ( var field in fields )
            {
                // Each entry is a field name, " : ", then its value, appended with no separator
                // between entries.
                names += field.Name + " : " + field.GetValue( this );
            }
            Debug.Log( names );
        }
    }
}
