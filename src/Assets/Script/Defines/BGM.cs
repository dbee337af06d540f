/// <summary>
/// BGM (ファイル名は BGM_%02d)
/// </summary>
public enum BGM
{
	MAIN = 1,
	PUZZLE = 2,
	AREA_BOSS = 3,
	REUSLT = 4,
	GACHA = 5,
}
