/// <summary>
/// アバターの大きさ
/// </summary>
public enum AVATAR_SIZE : int {
	SMALL,
	MEDIUM,
	LARGE,
}
