/// <summary>
/// PUZZLE_CHEST
/// </summary>
public enum PUZZLE_CHEST : int {
	NONE,
	BRONZE,
	SILVER,
	GOLD
}
