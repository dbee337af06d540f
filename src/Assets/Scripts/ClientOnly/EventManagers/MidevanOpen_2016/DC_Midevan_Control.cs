/*
 * Runs the match step for a piece on the puzzle board and keeps per-board tallies of what was
 * cleared. PieceMatchProcess starts the Matching coroutine. Matching waits until the piece stops
 * moving and dropping. It then either detonates the piece alone (color-swapped, NEXT_AREA or
 * SPECIAL_AREA pieces) or passes it to NormalMatch. NormalMatch measures the row and column runs,
 * may turn the anchor into a bomb, and calls DestroyProcess, which clears the cells, collects the
 * blast cells of any bombs hit and starts a delayed detonation on the anchor. The counting methods
 * fill dictionaries that ResetMatchPiece recreates, and in adventure mode each counted piece also
 * refreshes the AdventCondition view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
public class MatchProcess : MonoBehaviour
{
    ///以PIECE_TYPE分類的數量字典
    private Dictionary<PIECE_TYPE, int> m_DestroyedPiecesType; //不包含特殊能力[炸彈]的消除數量
    /// <summary>
    /// Counts bombs whose life ran out, by bomb category and then by piece type; SetupCategoryDict
    /// seeds the keys HLINE through AREA, each with six slots.
    /// </summary>
    private Dictionary<PIECE_CATEGORY, int[]> m_DestroyedBombCategory;
    /// <summary>
    /// Counts destroyed pieces by category and then by piece type, with six slots per category;
    /// only types below COLOR are counted.
    /// </summary>
    private Dictionary<PIECE_CATEGORY, int[]> m_DestroyedPiecesCategory;
    /// <summary>
    /// Keys are added on first use by CountMixedBomb, and NONE is never stored.
    /// </summary>
    private Dictionary<SPECIAL_BOMB, int> m_MixedBombCount;
    /// <summary>
    /// One entry per treasure piece destroyed, holding hp, type, obj_kind, obj_id and obj_value
    /// copied from the piece's Chest.
    /// </summary>
    private List<Dictionary<string, int>> m_ChestCount;


    /// 標記為冒險模式下所使用的過關條件判斷
    private bool m_IsAdventMode;
    /// <summary>
    /// Stays null until UpdateCondtion finds it by object name.
    /// </summary>
    private AdventCondition m_AdventCondition;

    //effect draw
    private const float BOMB_EFFECT_DELAY = 0.3f;

    #region PUBLIC_API

    // Dictionary實作問題 將其封裝
    /// <summary>
    /// 以PIECE_TYPE分類的數量字典
    /// 不包含特殊能力[炸彈]的消除數量
    /// </summary>
    public Dictionary<PIECE_TYPE, int> DestroyedPiecesType
    {
        // Returns the live dictionary, so callers see later counts and any change they make alters
        // the tallies; ResetMatchPiece swaps in a new instance, so a reference held across a reset
        // goes stale.
        get
        {
            return m_DestroyedPiecesType;
        }
    }

    public Dictionary<PIECE_CATEGORY, int[]> DestroyedBombCategory
    {
        get
        {
            return m_DestroyedBombCategory;
        }
    }

    public Dictionary<PIECE_CATEGORY, int[]> DestroyedPiecesCategory
    {
        get
        {
            return m_DestroyedPiecesCategory;
        }
    }

    public Dictionary<SPECIAL_BOMB, int> MixedBombCount
    {
        get
        {
            return m_MixedBombCount;
        }
    }

    public List<Dictionary<string, int>> TreasureChestCount
    {
        get
        {
            return m_ChestCount;
        }
    }

    public AdventCondition ConditionView
    {
        get
        {
            return m_AdventCondition;
        }
    }

    #endregion

    /// <summary>
    /// Tallies exist before the first match; adventure mode is decided only here, so
    /// PuzzleDataManager.AdventData must already be set when this component awakes.
    /// </summary>
    private void Awake()
    {
        ResetMatchPiece();
        ///標記為冒險模式下所使用的過關條件判斷
        m_IsAdventMode = (PuzzleDataManager.AdventData != null);
    }

    /// <summary>
    /// 重置當部棋盤中的相關消除棋子統計數量
    /// </summary>
    public void ResetMatchPiece()
    {
        // Every tally is replaced with a new object rather than cleared.
        SetupPieceDict();
        SetupCategoryDict();
        SetupChestList();
        m_MixedBombCount = new Dictionary<SPECIAL_BOMB, int>();
    }

    private void SetupPieceDict()
    {
        m_DestroyedPiecesType = new Dictionary<PIECE_TYPE, int>();
        // Seeds each enum value from ONE to BOSS_GLOBAL_ATTACK, plus COLOR, with zero;
        // CountDestroyedPiece only counts types already present as keys, so any other type is
        // never tallied.
        for (int i = (int)PIECE_TYPE.ONE; i <= (int)PIECE_TYPE.BOSS_GLOBAL_ATTACK; i++)
        {
            m_DestroyedPiecesType[(PIECE_TYPE)i] = 0;
        }
        m_DestroyedPiecesType[PIECE_TYPE.COLOR] = 0;
    }
    private void SetupCategoryDict()
    {
        m_DestroyedPiecesCategory = new Dictionary<PIECE_CATEGORY, int[]>();
        for (int i = (int)PIECE_CATEGORY.NORMAL; i <= (int)PIECE_CATEGORY.NEXT_AREA; i++)
        {
            // Six slots per category, indexed by (int)pieceType for the types below COLOR.
            m_DestroyedPiecesCategory[(PIECE_CATEGORY)i] = new int[6];
        }

        m_DestroyedBombCategory = new Dictionary<PIECE_CATEGORY, int[]>();
        // This range matches the HLINE to AREA check in CountDestroyedBomb.
        for (int i = (int)PIECE_CATEGORY.HLINE; i <= (int)PIECE_CATEGORY.AREA; i++)
        {
            m_DestroyedBombCategory[(PIECE_CATEGORY)i] = new int[6];
        }
    }
    private void SetupChestList()
    {
        m_ChestCount = new List<Dictionary<string, int>>();
    }

    public void PieceMatchProcess(Piece target)
    {
        // Cached hints are dropped first; matching runs as a coroutine, so this returns before any
        // piece is cleared.
        PieceUtils.ResetHintCache();

        StartCoroutine(Matching(target));
    }


    private IEnumerator Matching(Piece target)
    {
        // Waits a frame and then waits out MOVING before DROPING, so the position read below is
        // where the piece settled.
        yield return new WaitForEndOfFrame();
        while (target.Status == PIECE_STATUS.MOVING)
        {
            yield return new WaitForEndOfFrame();
        }
        while (target.Status == PIECE_STATUS.DROPING)
        {
            yield return new WaitForEndOfFrame();
        }

        // (-1,-1) is off the board, so it skips no cell until NormalMatch sets it to the anchor
        // for a newly made bomb.
        Vector2 skipPos = new Vector2(-1f, -1f);
        int x = (int)target.PositionMap.x;          //錨點X
        int y = (int)target.PositionMap.y;          //錨點Y

        //交換到色塊的時候,只外爆自己
        if (target.IsColorSwapped)
        {
            // With no lists passed, DestroyProcess adds the anchor's own cell and destroys only
            // that piece and whatever its blast reaches.
            target.SetStatus(PIECE_STATUS.UNMATCHABLE);
            DestroyProcess(skipPos, target);                                      //棋子射線處理
            PuzzleManager.instance.ComboProcessor.AddComboCount();                              //Combo處理

            yield break; //離開配對
        }

        //START 開始配對



        //【連鎖炸彈(恢復等待倒數五次解除限制)】 bomb2
        if (target.Category == PIECE_CATEGORY.NEXT_AREA)
        {
            // The chain bomb becomes an AREA bomb and fires after its WaitTime plus two drop
            // times, or three when RemoveDelayCount is positive; with a DROP_TIME of 0.2 that adds
            // 0.4 or 0.6 seconds.
            target.SetStatus(PIECE_STATUS.UNMATCHABLE);                  //設定此次不在做比對
            target.SetCategory(PIECE_CATEGORY.AREA);                     //將此炸彈類型轉換成區域炸彈

            yield return new WaitForSeconds(target.WaitTime);
            int waitcnt = 2;
            if (target.RemoveDelayCount > 0) waitcnt = 3;
            yield return new WaitForSeconds(PuzzleManager.DROP_TIME * waitcnt);

            DestroyProcess(skipPos, target);                                      //棋子射線處理
            PuzzleManager.instance.ComboProcessor.AddComboCount();                              //Combo處理

            yield break; //離開配對
        }

        //【完全區域元素】 bomb  NUKE用
        if (target.Category == PIECE_CATEGORY.SPECIAL_AREA)
        {

            // The piece spends one Life and becomes NEXT_AREA, so a later pass through Matching
            // takes the chain-bomb branch; this blast is flagged as a mixed bomb.
            target.SetStatus(PIECE_STATUS.UNMATCHABLE);                  //設定此次不在做比對
            target.SetCategory(PIECE_CATEGORY.NEXT_AREA);

            target.Life -= 1;//震波吸收使用

            yield return new WaitForSeconds(target.WaitTime);
            yield return new WaitForSeconds(PuzzleManager.DROP_TIME * 2);

            DestroyProcess(skipPos, target, null, null, true);//棋子射線處理
            PuzzleManager.instance.ComboProcessor.AddComboCount();                              //Combo處理

            yield break; //離開配對
        }


        NormalMatch(skipPos, target);
    }

    private void NormalMatch(Vector2 skipPos, Piece target)
    {
        int x = (int)target.PositionMap.x;          //錨點X
        int y = (int)target.PositionMap.y;          //錨點Y
        // Both lists come from PieceUtils for the anchor's type; total is the sum of their counts.
        List<Vector2> rowList = PieceUtils.GetMatchesInRow(target.PieceType, y, x); //同列可消除個數
        List<Vector2> columnList = PieceUtils.GetMatchesInColumn(target.PieceType, x, y); //同行可消除個數
        int totalRow = rowList.Count;
        int totalColumn = columnList.Count;
        int total = totalRow + totalColumn;

        //射線消除的處理順序
        if (totalRow >= PuzzleDataManager.MINMUM_MATCH_COUNT)
        {
            int xx, len;
            // Each matched piece other than the anchor gets RemoveOrder set to its truncated
            // distance from the anchor, e.g. 3 for a piece three cells away. This is only done for
            // a line that reaches MINMUM_MATCH_COUNT.
            for (xx = 0, len = totalRow; xx < len; xx++)
            {
                GameObject piece = PieceUtils.GetObjectFromList(rowList[xx]);
                if (piece == null)
                {
                    continue;
                }
                Piece piece_target = piece.GetComponent<Piece>();
                if (piece_target == null)
                {
                    continue;
                }
                if (piece_target.PositionMap != target.PositionMap)
                    piece_target.RemoveOrder = (int)Vector2.Distance(piece_target.PositionMap, target.PositionMap);
            }
        }
        if (totalColumn >= PuzzleDataManager.MINMUM_MATCH_COUNT)
        {
            int xx, len;
            for (xx = 0, len = totalColumn; xx < len; xx++)
            {
                GameObject piece = PieceUtils.GetObjectFromList(columnList[xx]);
                if (piece == null)
                {
                    continue;
                }
                Piece piece_target = piece.GetComponent<Piece>();
                if (piece_target == null)
                {
                    continue;
                }
                if (piece_target.PositionMap != target.PositionMap)
                    piece_target.RemoveOrder = (int)Vector2.Distance(piece_target.PositionMap, target.PositionMap);
            }
        }

        //原本的消除射線的判定
        if (total == PuzzleDataManager.MINMUM_MATCH_COUNT)
        {
            //一般配對
            PuzzleManager.instance.ComboProcessor.AddComboCount();
            // A combined count exactly at the minimum clears both lists without making a bomb.
            // Below the minimum nothing is cleared and no combo is counted.
            DestroyProcess(skipPos, target, rowList, columnList);
        }
        else if (total > PuzzleDataManager.MINMUM_MATCH_COUNT)
        {
            PuzzleManager.instance.ComboProcessor.AddComboCount();
            //接觸到炸彈棋子 不產生炸彈
            if (target.IsBomb)
            {
                // A bomb anchor makes no new bomb and is cleared with the lists.
                DestroyProcess(skipPos, target, rowList, columnList);
                return;
            }
            // 嘗試產生區域性特色炸彈
            // 優先區域特化
            bool isBombSetup = ValidAreaBomb(target, totalRow, totalColumn);
            if (!isBombSetup)
            {
                isBombSetup = ValidBombSetup(target, totalRow, true);
            }
            if (!isBombSetup)
            {
                isBombSetup = ValidBombSetup(target, totalColumn, false);
            }
            if (isBombSetup)
            {
                // Skipping the anchor cell keeps the bomb just made on the board while its match
                // is cleared.
                skipPos = new Vector2((float)x, (float)y);
                BombCreateEffect(rowList, columnList);
            }
            DestroyProcess(skipPos, target, rowList, columnList); //棋子射線處理
        }
    }

    void PlayBombSound(Piece target)
    {
        // A piece of type COLOR also plays the color sound below, so a color line or area bomb
        // plays two sounds.
        switch (target.Category)
        {
            case PIECE_CATEGORY.HLINE:
            case PIECE_CATEGORY.VLINE:
                AudioManager.PlayEffect(AudioConstants.SE(SE.SE17_PUZZLE_BOMB_LINE));
                break;
            case PIECE_CATEGORY.AREA:
                AudioManager.PlayEffect(AudioConstants.SE(SE.SE18_PUZZLE_BOMB_AREA));
                break;
        }

        switch (target.PieceType)
        {
            case PIECE_TYPE.COLOR:
                AudioManager.PlayEffect(AudioConstants.SE(SE.SE19_PUZZLE_BOMB_COLOR));
                break;
        }
    }

    private bool ValidAreaBomb(Piece target, int colCount, int rowCount)
    {
        // Either count exactly equal to COLOR_BOMB_MATCH_COUNT turns the anchor's type into COLOR.
        // Otherwise a sum reaching AREA_BOMB_MATCH_COUNT makes it an AREA bomb. A count above the
        // color value does not pass the first test.
        bool result = false;
        //兩軸判定為消除，兩軸消除個數相加大於等於6(注意，十字形的棋盤會有此情形出現，所以上面有判定十字形狀)
        if (colCount == PuzzleDataManager.COLOR_BOMB_MATCH_COUNT || rowCount == PuzzleDataManager.COLOR_BOMB_MATCH_COUNT)
        {
            target.SetPieceType(PIECE_TYPE.COLOR);
            result = true;
        }
        else if ((colCount + rowCount) >= PuzzleDataManager.AREA_BOMB_MATCH_COUNT)
        {
            target.ChangeCategory(PIECE_CATEGORY.AREA);
            result = true;
        }
        return result;
    }

    private bool ValidBombSetup(Piece target, int count, bool isColumn = true)
    {
        bool result = false;

        // Only an exact LINE_BOMB_MATCH_COUNT makes a line bomb: HLINE when isColumn is true
        // (NormalMatch passes the row count), VLINE otherwise.
        if (count == PuzzleDataManager.LINE_BOMB_MATCH_COUNT)
        {
            PIECE_CATEGORY bombType = (isColumn ? PIECE_CATEGORY.HLINE :
                                            PIECE_CATEGORY.VLINE);
            target.ChangeCategory(bombType);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// 失效棋子
    /// </summary>
    /// <param name="skipPos">不會被引爆的Cell Position</param>
    /// <param name="target">錨點</param>
    public void DestroyProcess(Vector2 skipPos,
        Piece target, List<Vector2> columnList = null, List<Vector2> rowList = null, bool isMixBomb = false)
    {
        // Null lists become empty ones; lists passed in are cleared at the end, so callers cannot
        // reuse them.
        if (columnList == null)
            columnList = new List<Vector2>();
        if (rowList == null)
            rowList = new List<Vector2>();

        List<Vector2> destroy_list = new List<Vector2>();
        List<Vector2> bomb_list = new List<Vector2>();
        Vector2 posMap = target.PositionMap;

        //棋子射線消除處理 錨點引爆
        for (int j = 0; j < columnList.Count; j++)
        {
            destroy_list.Add(columnList[j]);
        }
        for (int i = 0; i < rowList.Count; i++)
        {
            destroy_list.Add(rowList[i]);
        }
        // The anchor is added only when no lists were given and it is not the skip cell, which is
        // the direct-detonation case.
        if (skipPos != posMap && ((rowList.Count + columnList.Count) == 0))
        {
            destroy_list.Add(posMap);
        }
        // Captured before the loop because destroying pieces and ResetBomb can change the anchor's
        // category.
        PIECE_CATEGORY piece_category = target.Category;
        PIECE_TYPE piece_type = target.PieceType;

        foreach (Vector2 target_ in destroy_list)
        {
            if (target_ != skipPos)
            {
                GameObject piece_Obj = PieceUtils.GetObjectFromList(target_);
                if (piece_Obj == null)
                {
                    continue;
                }
                Piece piece = piece_Obj.GetComponent<Piece>();

                // Cells whose piece is already DESTROYED are skipped.
                if (piece.Status == PIECE_STATUS.DESTROYED)
                {
                    continue;
                }
                // Every cleared piece except the anchor gets a removal delay of 3.
                if (piece.PositionMap != posMap)
                    piece.RemoveDelayCount = 3;
                // 防止攻擊或其他原因棋子生命被減少後到0
                if (piece.Life <= 0)
                {
                    // Only pieces with no life left are destroyed, and any barricade above them is
                    // broken first; pieces with life left stay on the board.
                    PieceUtils.BreakBarricade(target_); //破壞障礙物(上層棋子)

                    piece.DestroyPiece();//單一棋子消除處理
                }
                // Each bomb hit adds its blast cells to bomb_list; Union and Distinct keep each
                // cell once. The bomb is counted only when its Life is exactly 0, then ResetBomb
                // either re-arms it or reverts it to NORMAL.
                if (piece.IsBomb)
                {
                    // apend new bombs into bombs queue
                    bomb_list = bomb_list.Union(
                        PuzzleManager.instance.Processor.GetBombAffectedPieces(
                            piece.PositionMap,
                            piece.Category,
                            piece.PieceType,
                            piece.RemoveColor,
                            isMixBomb,
                            true)).Distinct().ToList();

                    if (piece.Life == 0)
                    {
                        CountDestroyedBomb(piece);
                    }
                    ResetBomb(piece);
                }

            }
        }//end foreach 棋子射線消除處理

        // The anchor fires the gathered bombs using the category and type captured before the
        // loop, with a step delay of 0.
        IEnumerator detonate = DetonateByDelay(target, bomb_list,
            skipPos, 0, piece_category, piece_type);
        StartCoroutine(detonate);

        // Only the input lists are cleared; bomb_list stays in use by the coroutine.
        columnList.Clear();
        rowList.Clear();
    }

    private IEnumerator DetonateByDelay(Piece target, List<Vector2> bombs,
            Vector2 skipPos, int stepDelay, PIECE_CATEGORY target_CATEGORY, PIECE_TYPE target_TYPE)
    {
        // AREA bombs and COLOR pieces fire at once; all others wait BOMB_EFFECT_DELAY (0.3 s).
        if (target_CATEGORY != PIECE_CATEGORY.AREA &&
                target_TYPE != PIECE_TYPE.COLOR)
        {
            yield return new WaitForSeconds(BOMB_EFFECT_DELAY);
        }
        target.DetonateBomb(bombs, skipPos, stepDelay);
    }

    //當炸彈用完時重置善樂狀態
    public void ResetBomb(Piece piece)
    {
        // A bomb with life left spends one and becomes NEXT_AREA with a removal delay of 2, so it
        // goes off again later as a chain bomb. At zero it turns back into a normal piece.
        if (piece.Life > 0)
        {
            piece.Life--;
            piece.Category = PIECE_CATEGORY.NEXT_AREA;
            piece.RemoveDelayCount = 2;
        }
        else
        {
            piece.Category = PIECE_CATEGORY.NORMAL;
        }
    }

    /// <summary>
    /// 將棋盤內被消除的棋子
    /// 1.依棋子屬性相加統計至對照同名稱的字典
    /// 2.洗技能棋 ＆ 加上棋子
    /// </summary>
    /// <param name="piece">
    /// 被消除的棋子
    /// </param>
    public void CountDestroyedPiece(Piece piece)
    {
        // Adds one per destroyed piece. With adventure data and a non-bomb piece it also adds that
        // type's special bonus, so a bonus of 2 makes one piece count 3.
        PIECE_TYPE pieceType = piece.PieceType;
        PIECE_CATEGORY category = piece.Category;
        if (m_DestroyedPiecesType.ContainsKey(pieceType))
        {
            m_DestroyedPiecesType[pieceType]++;

            if (PuzzleDataManager.AdventData != null &&
                !piece.IsBomb)
            {
                m_DestroyedPiecesType[pieceType] +=
                    PuzzleDataManager.AdventData
                                    .special[(int)pieceType];
            }
        }
        //宝箱取得
        if(piece.IsTreasure==true){
            Dictionary<string, int> treasureChest = new Dictionary<string, int>();
            treasureChest["hp"] = piece.Chest.hp;
            treasureChest["type"] =piece.Chest.type;
            treasureChest["obj_kind"] = piece.Chest.obj_kind;
            treasureChest["obj_id"] = piece.Chest.obj_id;
            treasureChest["obj_value"] = piece.Chest.obj_value;
            m_ChestCount.Add(treasureChest);
        }

        // Categories missing from the dictionary get a new six-slot array; types from COLOR upward
        // are not counted here.
        if (category >= PIECE_CATEGORY.NORMAL)
        {
            if (!m_DestroyedPiecesCategory.ContainsKey(category))
            {
                m_DestroyedPiecesCategory.Add(category, new int[6]);
            }

            if (pieceType < PIECE_TYPE.COLOR)
            {
                m_DestroyedPiecesCategory[category][(int)pieceType]++;
            }
        }



        // Every counted piece refreshes the adventure condition view.
        UpdateCondtion();
    }

    public void CountDestroyedBomb(Piece piece)
    {
        PIECE_TYPE pieceType = piece.PieceType;
        PIECE_CATEGORY category = piece.Category;

        // Only line and area bombs are counted; other categories are ignored.
        if (category >= PIECE_CATEGORY.HLINE && category <= PIECE_CATEGORY.AREA)
        {
            if (!m_DestroyedBombCategory.ContainsKey(category))
            {
                m_DestroyedBombCategory.Add(category, new int[6]);
            }
            if (pieceType < PIECE_TYPE.COLOR)
            {
                m_DestroyedBombCategory[category][(int)pieceType]++;
            }
        }
    }

    public void UpdateCondtion()
    {
        //AdventCondition update
        if (!m_IsAdventMode) return;
        // The view is looked up by object name only while it is still null, then cached.
        if (m_AdventCondition == null)
        {
            GameObject adventcondition = GameObject.Find("AdventCondition");
            if (adventcondition != null)
            {
                m_AdventCondition = adventcondition.GetComponent<AdventCondition>();
            }
        }
        m_AdventCondition.UpdateCondtion();
    }

    public void CountMixedBomb(SPECIAL_BOMB mixType)
    {
        // NONE is ignored; other kinds start at 0 on first use.
        if (mixType == SPECIAL_BOMB.NONE) return;
        if (!m_MixedBombCount.ContainsKey(mixType))
        {
            m_MixedBombCount.Add(mixType, 0);
        }
        m_MixedBombCount[mixType]++;
    }

    public int DeletePieceCount(PIECE_TYPE category)
    {
        int count = 0;
        // An unknown type returns 0, because TryGetValue leaves count at its default.
        DestroyedPiecesType.TryGetValue(category, out count);
        return count;
    }

    public int DeleteBombCount(PIECE_CATEGORY catecoty)
    {
        int[] arr = null;
        if (!DestroyedBombCategory.TryGetValue(catecoty, out arr))
        {
            return 0;
        }

        // Sums all piece-type slots, so this is the total for the category; a missing category
        // gives 0.
        return arr.Sum();
    }

    private void BombCreateEffect(List<Vector2> columnList, List<Vector2> rowList)
    {
        // One effect per cell, placed at board-map coordinates with z set to 0.
        foreach (Vector2 vec in columnList)
        {
            PuzzleManager.instance.EffectManager.PlayBombCreateEffect(new Vector3(vec.x, vec.y));
        }
        foreach (Vector2 vec in rowList)
        {
            PuzzleManager.instance.EffectManager.PlayBombCreateEffect(new Vector3(vec.x, vec.y));
        }
    }
}
