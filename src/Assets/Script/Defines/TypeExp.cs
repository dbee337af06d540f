/// <summary>
/// TypeExp形式
/// </summary>
public enum TypeExp {
	USER,	    // ユーザー経験値
	FRONT,	    // 前衛
	SUPPORT,    // 後衛
	SKILL,      // スキル
}
