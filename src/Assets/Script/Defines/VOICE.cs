/// <summary>
/// ボイス (ファイル名は VOICE_%03d)
/// </summary>
public enum VOICE
{
	PUZZLE_START = 1,
	PUZZLE_BOSS = 2,
	PUZZLE_WIN = 3,
	PUZZLE_LOSE = 4,
	GACHA_BUTTON = 5,
	GACHA_SERIF0 = 6,
	GACHA_SERIF1 = 7,
	GACHA_SERIF2 = 8,
	GACHA_SERIF3 = 9,
}
