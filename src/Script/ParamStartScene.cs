/*
 メインからシーンを起動する時にパラメーター
*/

using UnityEngine;
using System;

public class ParamStartScene : ScriptableObject
{
	/// <summary>
	/// Unity does not save this with the asset; it holds runtime values only.
	/// </summary>
	[NonSerialized]public string currentSceneName;

	public string sceneName = "AlphaSplash";
	public bool   isStart   = true;
}
