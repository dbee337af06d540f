/*
 * Holds seven integer values for one piece record, and Dump builds a single log line by reflecting
 * over the runtime type.
 */
using UnityEngine;
namespace ApiData
{
	public class CharacterPiece {
		public int user_id { get; set; }
		public int piece_id { get; set; }
		public int character_id { get; set; }
		public int cnt { get; set; }
		public int make_state_flg { get; set; }
		public int make_pice { get; set; }
		public int next_piece { get; set; }

		public CharacterPiece() {
		}

		public void Dump() {
			string text = string.Empty;
			// GetFields returns only the public fields of the runtime type. Each name and value is
			// appended back to back, so the pairs run together with no separator.
			System.Reflection.FieldInfo[] fields = base.GetType().GetFields();
			for (int i = 0; i < fields.Length; i++) {
				System.Reflection.FieldInfo fieldInfo = fields[i];
				text += fieldInfo.Name;
				text = text + " : " + fieldInfo.GetValue(this).ToString();
			}
			Debug.Log(text);
		}
	}
}
