/*
 * Adds FindChild as an extension method on GameObject and passes both arguments to
 * Helper.FindChild.
 */
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// GameObject の拡張
	/// </summary>
	public static class GameObjectExtension
	{
		/// <summary>子孫から名前で探してコンポーネントを返す</summary>
		public static T FindChild<T>(this GameObject self, string name) where T : Component
		{
			return Helper.FindChild<T>(self, name);
		}
	}
}
