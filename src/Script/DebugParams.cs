using UnityEngine;

/// <summary>
/// デバッグ用パラメータ
/// </summary>
public class DebugParams : ScriptableObject
{
}
