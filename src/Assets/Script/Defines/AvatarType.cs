/// <summary>
/// アバターの種類
/// </summary>
public enum AvatarType : int {
	PLAYER,
	ENEMY,
}
