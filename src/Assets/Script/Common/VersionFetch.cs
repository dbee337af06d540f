/*
 * Returns the application version string from Unity's Application.version.
 */
using UnityEngine;

/// <summary>
/// アプリのバージョン
/// </summary>
public static class VersionFetch
{
	public static string ApplicationVersion
	{
		get { return Application.version; }
	}
}
