/// <summary>
/// TypeSort形式
/// </summary>
public enum TypeSort {
	MASTER_RARE,	// マスターレアリティ順
	LEVEL,			// レベル順
	ID,				// ID順
}
