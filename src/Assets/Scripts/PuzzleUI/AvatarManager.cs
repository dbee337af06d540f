/// <summary>
/// パズル中のプレイヤー（パーティ）の管理
/// </summary>
public class AvatarManager : StaticMonoBehaviour<AvatarManager>
{
	/// <summary>
	/// 操作中のプレイヤー番号（AvatarPosition）
	/// </summary>
	public int CurrentPlayer;
}
