/// <summary>
/// パーティ内の位置（プレイヤー番号）
/// </summary>
public enum AvatarPosition : int {
	FRONT,
	TOP,
	BOTTOM,
}
