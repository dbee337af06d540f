using UnityEngine;

/// <summary>
/// UIUtil の GameObject 拡張
/// </summary>
public static class UIUtilExtension
{
	public static GameObject AddChild(this GameObject parent, GameObject child)
	{
		return UIUtil.AddChild(parent, child);
	}

	public static void Normalize(this GameObject target)
	{
		UIUtil.Normalize(target);
	}
}
