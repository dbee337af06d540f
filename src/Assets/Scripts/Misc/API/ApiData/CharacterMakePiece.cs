/*
 * Stores one boolean and two string values, with no logic beyond get and set.
 */
namespace ApiData
{
	public class CharacterMakePiece {
		public bool character_make_piece { get; set; }
		public string next_evol { get; set; }
		public string cnt { get; set; }

		public CharacterMakePiece() {
		}
	}
}
