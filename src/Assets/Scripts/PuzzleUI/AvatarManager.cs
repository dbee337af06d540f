using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パズル中のプレイヤー（パーティ）の管理
/// </summary>
public class AvatarManager : StaticMonoBehaviour<AvatarManager>
{
	/// <summary>
	/// パズル中のプレイヤーのアバター（生成前はnull）
	/// </summary>
	public List<GameObject> Players { get; set; }

	/// <summary>
	/// 操作中のプレイヤー番号（AvatarPosition）
	/// </summary>
	public int CurrentPlayer;
}
