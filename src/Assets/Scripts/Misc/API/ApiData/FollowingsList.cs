/*
 * Holds one followed user's id, crypted_user_id, name, level, high score, front and support
 * characters, is_each and is_heart. Dump logs them by reflection.
 */
using UnityEngine;
using System.Reflection;

namespace ApiData
{
	public class FollowingsList {
		public int user_id { get; set; }
		public string crypted_user_id { get; set; }
		public string name { get; set; }
		public int level { get; set; }
		public int high_score { get; set; }
		public int front_chara_id { get; set; }
		public int front_evolution { get; set; }
		public int support_chara_id { get; set; }
		public int support_evolution { get; set; }
		public bool is_each { get; set; }
		public int is_heart { get; set; }

		public FollowingsList() {
		}

		public void Dump() {
			string text = string.Empty;
			// GetProperties covers every public property, so new properties show up in the log
			// without edits. Each name and value is appended back to back with no separator
			// between pairs, and a null value adds nothing to the text.
			System.Reflection.PropertyInfo[] properties = base.GetType().GetProperties();
			for (int i = 0; i < properties.Length; i++) {
				System.Reflection.PropertyInfo propertyInfo = properties[i];
				text += propertyInfo.Name;
				text = text + " : " + propertyInfo.GetValue(this, null);
			}
			Debug.Log(text);
		}
	}
}
