/// <summary>
/// パーティ内のキャラの位置
/// </summary>
public enum CharacterType
{
	FRONT,
	SUB,
	HELPER1,
	HELPER2,
}
