/*
 * Tallies, for one quest, how many pieces of each colour type and how many bombs of each category
 * were destroyed, and the highest combo reached. Either constructor sets up the two count
 * dictionaries, keyed by enum values cast to int. UpdateDestoryLog then adds each match's counts,
 * UpdateMaxComboLog keeps the running maximum, and the two list methods return the counts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PuzzleLog {

    // ピース種類ログ
    static readonly PIECE_TYPE[] LogPieceTypeTable = {
        PIECE_TYPE.RED,
        PIECE_TYPE.BLUE,
        PIECE_TYPE.GREEN,
        PIECE_TYPE.YELLOW,
        PIECE_TYPE.PINK,
        PIECE_TYPE.COLOR,
    };
    /// <summary> 破壊したピース種類のログ </summary>
    public Dictionary<int, int> DestroyedPiecesType { get; private set; }

    // ボム種類ログ
    static readonly PIECE_CATEGORY[] LogPieceCategoryTable = {
        PIECE_CATEGORY.HLINE,
        PIECE_CATEGORY.VLINE,
        PIECE_CATEGORY.AREA,
    };
    /// <summary> 破壊したボムの分類ログ </summary>
    public Dictionary<int, int> DestroyedBombCategory { get; private set; }

    /// <summary> 最大コンボ数 </summary>
    public int MaxCombo { get; private set; }

    /// <summary> 新規クエスト用のコンストラクタ </summary>
    public PuzzleLog()
    {
        DestroyedPiecesType = new Dictionary<int, int>();
        // Every tracked type starts at zero, so the += in UpdateDestoryLog always finds its key.
        foreach (var type in LogPieceTypeTable) {
            DestroyedPiecesType[(int)type] = 0;
        }
        DestroyedBombCategory = new Dictionary<int, int>();
        foreach (var category in LogPieceCategoryTable) {
            DestroyedBombCategory[(int)category] = 0;
        }
    }

    /// <summary> 中断データがある場合のコンストラクタ </summary>
    public PuzzleLog(PuzzleSaveData saveData)
    {
        // The saved dictionaries are used as they are, so they must hold every key in both tables
        // before UpdateDestoryLog runs.
        DestroyedPiecesType = saveData.destroyed_pieces_type;
        DestroyedBombCategory = saveData.destroyed_bomb_category;
        // MaxCombo is still 0 here, so this takes the saved value, or 0 if that value is negative.
        UpdateMaxComboLog(saveData.max_combo);
    }

    /// <summary> ピース＆ボム消去数を更新 </summary>
	public void UpdateDestoryLog(MatchProcess match)
    {
        foreach (var type in LogPieceTypeTable)
        {
            // Only the types in the table are counted; for example, a match deleting 3 RED pieces
            // adds 3 to the RED entry.
            DestroyedPiecesType[(int)type] += match.DeletePieceCount(type);
        }
        foreach (var category in LogPieceCategoryTable)
        {
            DestroyedBombCategory[(int)category] += match.DeleteBombCount(category);
        }
    }

    /// <summary> 最大コンボ数を更新 </summary>
    public void UpdateMaxComboLog(int combo)
    {
        // A lower combo, such as 4 after a maximum of 7, leaves MaxCombo at 7.
        MaxCombo = Mathf.Max(MaxCombo, combo);
    }

    public List<int> PieceTypeList() { return DestroyedPiecesType.Values.ToList(); }

    public List<int> BombList() { return DestroyedBombCategory.Values.ToList(); }
}
