/*
 * Static helpers for a match-three board kept in PuzzleManager.instance.Spawner.PieceList, indexed
 * [column, row], with cells passed around as Vector2(x = column, y = row). Match searches start at
 * a cell and walk outward along its row or column until a piece fails IsSameType. Hint search
 * swaps two cells in that array, runs the same match searches, and swaps them back. Area, line,
 * cross, diagonal and skill helpers add the offset tables at the bottom of the class to a centre
 * cell and keep the in-bound results, which DestroyPieceInList can then remove. Two pieces of
 * static state are shared: Barricades, which SearchBarricades fills and IsBarricadeHalt reads, and
 * the hint cache, which MakeHint rebuilds only after ResetHintCache has been called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PieceUtils 
{
    /// <summary>
    /// Compared with the number of matching neighbours on both sides, not counting the centre. A
    /// total of at least 2 therefore means a run of at least 3 once the centre piece is counted.
    /// </summary>
    private const int MIN_MATCH_CNT_EXCLUSIVE = 2;
    public static ShuffleControl ShuffleCtrl;
    /// <summary>
    /// Keyed by column. Each list holds that column's barricade cells in descending row order, as
    /// collected by SearchBarricades, and columns with no barricade have no key. The field stays
    /// null until SearchBarricades first runs.
    /// </summary>
    private static Dictionary<int, List<Vector2>> Barricades;
    
    // 가로일치 
    public static List<Vector2> GetMatchesInRow(PIECE_TYPE type, int row, int column)
    {
        // Returns the left run, the centre cell and the right run when at least two neighbours
        // match, and an empty list otherwise, so the centre is never returned on its own. Example:
        // centre (3,2) with same-type pieces at (1,2), (2,2) and (4,2) gives 3 neighbours and a
        // 4-cell result. The parameters are (row, column), the reverse of GetMatchesInColumn.
        List<Vector2> retList = new List<Vector2>();
        List<Vector2> tempLeft = GetLeftMatches(type, row, column);
        List<Vector2> tempRight = GetRightMatches(type, row, column);

        if (tempLeft.Count + tempRight.Count >= MIN_MATCH_CNT_EXCLUSIVE)
        {
            retList = retList.Union(tempLeft).Distinct().ToList();
            retList.Add(new Vector2(column, row));
            retList = retList.Union(tempRight).Distinct().ToList();
        }

        // Union, Distinct and ToList already produced a new list, so clearing the temporary lists
        // does not touch retList.
        tempLeft.Clear();
        tempRight.Clear();

        return retList;
    }

    // 세로일치 
    public static List<Vector2> GetMatchesInColumn(PIECE_TYPE type, int column, int row)
    {
        // The same check as GetMatchesInRow along the column: down run, then the centre, then up
        // run. The parameters are (column, row).
        List<Vector2> retList = new List<Vector2>();
        List<Vector2> tempUp = GetUpMatches(type, column, row);
        List<Vector2> tempDown = GetDownMatches(type, column, row);

        if (tempUp.Count + tempDown.Count >= MIN_MATCH_CNT_EXCLUSIVE)
        {
            retList = retList.Union(tempDown).Distinct().ToList();
            retList.Add(new Vector2(column, row));
            retList = retList.Union(tempUp).Distinct().ToList();
        }

        tempUp.Clear();
        tempDown.Clear();
        return retList;
    }

    // 왼쪽 일치함수
    private static List<Vector2> GetLeftMatches(PIECE_TYPE type, int row, int column)
    {
        List<Vector2> retList = new List<Vector2>();

        // Walks from column - 1 toward column 0. The first cell that fails IsSameType ends the
        // run.
        for (int i = column - 1; i >= 0; i--)
        {
            if (i < 0) continue;

            GameObject obj = GetObjectFromList(i, row);

            // IsSameType rejects empty cells, type values of 100 or more, and untouchable pieces,
            // so any of these stops the run.
            if (IsSameType(obj, type))
            {
                retList.Add(new Vector2(i, row));
            }
            else
            {
                // Cells were collected moving left, so sorting by x returns them in ascending
                // column order on this early-exit path.
                return retList.OrderBy(v => v.x).ToList();
            }
        }
        return retList;
    }

    // 오른쪽 일치함수
    private static List<Vector2> GetRightMatches(PIECE_TYPE type, int row, int column)
    {
        List<Vector2> retList = new List<Vector2>();

        // Walks from column + 1 to the last column. Cells are collected in ascending x, so no sort
        // is needed.
        for (int i = column + 1; i < PuzzleDataManager.MaxColumn; i++)
        {
            if (i > PuzzleDataManager.MaxColumn - 1) continue;

            GameObject obj = GetObjectFromList(i, row);

            if (IsSameType(obj, type))
            {
                retList.Add(new Vector2(i, row));
            }
            else
            {
                return retList;
            }
        }
        return retList;
    }

    // 아래쪽 일치함수
    private static List<Vector2> GetDownMatches(PIECE_TYPE type, int column, int row)
    {
        List<Vector2> retList = new List<Vector2>();

        // Walks from row - 1 down to row 0 in the same column and stops at the first non-matching
        // cell.
        for (int i = row - 1; i >= 0; i--)
        {
            if (i < 0) continue;

            GameObject obj = GetObjectFromList(column, i);

            if (IsSameType(obj, type))
            {
                retList.Add(new Vector2(column, i));
            }
            else
            {
                // Cells were collected with falling y, so sorting by y returns them in ascending
                // row order on this early exit.
                return retList.OrderBy(v => v.y).ToList();
            }
        }
        return retList;
    }

    // 위쪽 일치함수
    private static List<Vector2> GetUpMatches(PIECE_TYPE type, int column, int row)
    {
        List<Vector2> retList = new List<Vector2>();

        // Walks from row + 1 up to MaxRow - 1 and collects cells in ascending y.
        for (int i = row + 1; i < PuzzleDataManager.MaxRow; i++)
        {
            if (i > PuzzleDataManager.MaxRow - 1) continue;

            GameObject obj = GetObjectFromList(column, i);

            if (IsSameType(obj, type))
            {
                retList.Add(new Vector2(column, i));
            }
            else
            {
                return retList;
            }
        }
        return retList;

    }

    // index을 기준으로 가로줄의 위치를 반환
    public static List<Vector2> GetEntireRow(int rowIdx)
    {
        List<Vector2> retList = new List<Vector2>();
        // An out-of-range row index yields an empty list rather than an exception.
        if (rowIdx < 0 || rowIdx >= PuzzleDataManager.MaxRow)
        {
            return retList;
        }

        // Empty cells and pieces with DESTROYED status are left out, so only live pieces of the
        // row are returned.
        for (int i = 0; i < PuzzleDataManager.MaxColumn; i++)
        {
            var obj = GetObjectFromList(i, rowIdx);
            if (obj == null) continue;
            Piece p = obj.GetComponent<Piece>();
            if (p.Status == PIECE_STATUS.DESTROYED) continue;

            retList.Add(new Vector2(i, rowIdx));
        }

        return retList;
    }

    // index를 기준으로 세로줄의 위치를 반환
    public static List<Vector2> GetEntireColumn(int colIdx)
    {
        List<Vector2> retList = new List<Vector2>();
        // An out-of-range column index yields an empty list.
        if (colIdx < 0 || colIdx >= PuzzleDataManager.MaxColumn)
        {
            return retList;
        }

        for (int i = 0; i < PuzzleDataManager.MaxRow; i++)
        {
            var obj = GetObjectFromList(colIdx, i);
            if (obj == null) continue;
            Piece p = obj.GetComponent<Piece>();
            if (p.Status == PIECE_STATUS.DESTROYED) continue;

            retList.Add(new Vector2(colIdx, i));
        }

        return retList;
    }

    // index를 기준으로 대각선의 위치를 반환
    public static List<Vector2> GetLeftRightDiagonal(Vector2 srcIndex)
    {
        // For each of the four directions in DiagonalIndexs, steps outward from srcIndex and keeps
        // each in-bound cell, then adds srcIndex last. Occupancy is not checked. Example: on a 3x3
        // board from (1,1) the result is (0,2), (2,0), (2,2), (0,0), (1,1).
        List<Vector2> retList = new List<Vector2>();

        if (!IsBoundSafe(srcIndex))
        {
            return retList;
        }

        for (int i = 0; i < DiagonalIndexs.Length; i++)
        {
            var temp = srcIndex;

            // The first out-of-bounds step is assigned to temp, so this condition fails and that
            // direction ends.
            while (IsBoundSafe(temp))
            {
                var Change = temp + DiagonalIndexs[i];
                if (IsBoundSafe(Change))
                {
                    retList.Add(Change);
                }

                temp = Change;
            }
        }

        retList.Add(srcIndex);          // srcIndex 추가

        return retList;
    }

    /// <summary>
    /// The centre cell is not in either offset table, so it is never returned. The positions come
    /// from each piece's own PositionMap rather than from the computed cell, and empty or destroyed
    /// cells are skipped.
    /// </summary>
    public static List<Vector2> GetAreaPiecs(Vector2 center, AREA_TYPE areaType = AREA_TYPE.THREE_THREE)
    {
        List<Vector2> retList = new List<Vector2>();
        List<Vector2> target = new List<Vector2>();

        var using_area = GetUsingArea(areaType);

        foreach (var area in using_area)
        {
            var temp_area = center + area;
            if (IsBoundSafe(temp_area))
            {
                target.Add(temp_area);
            }
        }

        foreach (var t in target)
        {
            var obj = GetObjectFromList(t);
            if (obj == null) continue;
            Piece p = obj.GetComponent<Piece>();
            if (p.Status == PIECE_STATUS.DESTROYED) continue;
            retList.Add(p.PositionMap);
        }

        return retList;
    }

    /// <summary>
    /// Returns the in-bound cells around srcIndex for the burst size, without checking whether they
    /// hold pieces and without the centre. The result is empty if srcIndex is off the board or the
    /// burst type has no table.
    /// </summary>
    public static List<Vector2> GetAreaSkillPieces(Vector2 srcIndex, RANDOM_BURST burstType)
    {
        List<Vector2> retList = new List<Vector2>();
		if (!IsBoundSafe (srcIndex)) 
		{
			return retList;
		}

        var using_area = GetUsingSkillArea(burstType);

        // Burst types that GetUsingSkillArea does not map return null here, and that becomes an
        // empty result.
        if (using_area == null) return retList;

        var area_size = using_area.Length;
        for (int i = 0; i < area_size; i++)
        {
            var temp_index = srcIndex + using_area[i];
            if (IsBoundSafe(temp_index))
            {
                retList.Add(temp_index);
            }
        }

        return retList;
    }

    private static Vector2[] GetUsingSkillArea(RANDOM_BURST burstType)
    {
        // S uses the 4 orthogonal neighbours, M the 8 surrounding cells, and L those 8 plus the 4
        // cells two steps away orthogonally.
        switch (burstType)
        {
			case RANDOM_BURST.AREA_S_BURST: return Fever_Index;
            case RANDOM_BURST.AREA_M_BURST: return Three_x_Three_Index;
            case RANDOM_BURST.AREA_L_BURST: return Area_L_Index;
        }

        return null;
    }

    private static Vector2[] GetUsingArea(AREA_TYPE areaType)
    {
        // Only an AREA_TYPE whose underlying value is 0 selects the 3x3 ring. Every other value
        // selects the 5x5 table.
        return ((int)areaType == 0) ? Three_x_Three_Index : Five_x_Five_Index;
    }

    public static List<Vector2> GetAllPieceOfSameType(PIECE_TYPE type)
    {
        // Scans row by row and skips empty and destroyed cells. Unlike IsSameType, it compares
        // PieceType only and ignores touchability and the value-100 limit.
        List<Vector2> retList = new List<Vector2>();
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                var obj = GetObjectFromList(col, row);
                if (obj == null) continue;
                Piece p = obj.GetComponent<Piece>();
                if (p.Status == PIECE_STATUS.DESTROYED) continue;
                if (p.PieceType == type) retList.Add(new Vector2(col, row));
            }
        }
        return retList;
    }

    /// <summary>
    /// 해당 컬럼에서 첫번째로 나타나는 활성화 상태의 조각을 반환
    /// </summary>
    private static GameObject GetFirstActivePieceInColumn(int col, int row)
    {
        // 조각 오브젝트를 찾지 못했다면, 한칸씩 올라가며 조사한다
        for ( int i = row + 1; i < PuzzleDataManager.MaxRow; i++ )
        {
            // The scan starts at row + 1, so the cell at row itself is never examined. Destroyed
            // pieces are passed over until a live one is found.
            var obj = GetObjectFromList(col, i);
            if (obj == null) continue;
            Piece p = obj.GetComponent<Piece>();
            if (p.Status != PIECE_STATUS.DESTROYED)
            {
                return obj;
            }
        }

        // 찾을 수 없으면 해당하는 조각은 없다
        return null;
    }

    public static void DropAll()
    {
        // Rows are scanned from 0 upward. Row 0 pieces never drop, because IsVacant is asked about
        // row -1 and every cell there fails IsBoundSafe.
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                var obj = GetObjectFromList(col, row);
                if (IsDropable(obj, col, row))
                {
                    obj.GetComponent<Piece>().PieceDrop();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the map from scratch on each call. The dictionary object is reused once it exists.
    /// </summary>
    public static void SearchBarricades()
    {
        if (Barricades == null)
        {
            Barricades = new Dictionary<int, List<Vector2>>();
        }
        else
        {
            Barricades.Clear();
        }

        for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
        {
            // A new list is made per column and stored the first time a barricade is found. Later
            // barricades in the same column are added to that same list object, so the dictionary
            // entry sees them too.
            List<Vector2> v2_list = new List<Vector2>();
            // Top-down scan, so the first entry of each list is the barricade with the highest
            // row.
            for (int row = PuzzleDataManager.MaxRow - 1; row >= 0; row--)
            {
                var obj = GetObjectFromList(col, row);
                if (obj == null) continue;

                if (obj.GetComponent<Piece>().IsBarricade)
                {
                    v2_list.Add(new Vector2(col, row));
                    if (Barricades.ContainsKey(col) == false)
                    {
                        Barricades.Add(col, v2_list);
                    }
                }
            }
        }
    }

    public static bool IsBarricadeHalt(int col, int row)
    {
        // SearchBarricades must have run first, because Barricades is null until then. Only the
        // first entry, the highest barricade, is read: the result is true when that barricade's
        // row is above the given row and false otherwise.
        if (IsBarricadeColumn(col))
        {
            foreach (var barricade_pos in Barricades[col])
            {
                int barricada_y = (int)barricade_pos.y;
                if (barricada_y > row) return true;
                else return (row < barricada_y) ? true : false;
            }
        }

        return false;
    }

    private static bool IsBarricadeColumn(int column)
    {
        return Barricades.ContainsKey(column);
    }

    // 같은 종류인지 체크하는 함수 
    public static bool IsSameType(GameObject chkObj, PIECE_TYPE chkTyp)
    {
        // True only for a non-null object whose piece has the requested type, a type value below
        // 100, and IsTouchable set. Types of 100 or more therefore never match, even against their
        // own type.
        return chkObj != null && chkObj.GetComponent<Piece>().PieceType == chkTyp && (int)chkObj.GetComponent<Piece>().PieceType < 100 && chkObj.GetComponent<Piece>().IsTouchable;
    }

    // 리필 가능 여부
    private static bool IsDropable(GameObject chkObj, int col, int row)
    {
        // A piece may fall only if it exists, is not a barricade, has a vacant target one row
        // below (see IsVacant), and is not destroyed. IsVacant runs before the destroyed check.
        if (chkObj == null) return false;
        if (chkObj.GetComponent<Piece>().IsBarricade) return false;
        if (IsVacant(col, row - 1) == false) return false;
		if (chkObj.GetComponent<Piece> ().Status == PIECE_STATUS.DESTROYED)
			return false;
        return true;
    }

    /// <summary>
    /// Checks the given row in columns col - 1, col and col + 1. In the same column, an empty cell
    /// or a destroyed non-barricade piece counts as vacant. In a side column, that cell counts only
    /// if the first live piece above it in that column is a barricade. Example: target (2,2)
    /// occupied, (1,2) empty and (1,3) a barricade, so the result is true.
    /// </summary>
    private static bool IsVacant(int col, int row)
    {
        for (int dir = -1; dir < 2; dir++)
        {
            // Off-board side columns are skipped, so edge columns only consider one neighbour.
            if (IsBoundSafe(new Vector2(col + dir, row)) == false)
            {
                continue;
            }

            // 드랍될 조각이 파괴되었는지 찾고
            var prevPieceObj = PuzzleManager.instance.Spawner.PieceList[col + dir, row];
            if (prevPieceObj == null)
            {
                // 현재 컬럼 이라면
                if (dir == 0)
                {
                    return true;
                }
                else
                {
                    // 좌우측에 해당하는 컬럼이라면
                    var lowestExistedPiece = GetFirstActivePieceInColumn(col + dir, row);
                    if (lowestExistedPiece != null && lowestExistedPiece.GetComponent<Piece>().IsBarricade)
                    {
                        // 최하단 조각이 바리게이트라면 낙하 가능
                        return true;
                    }
                }
            }
            else
            {
                var prevPiece = prevPieceObj.GetComponent<Piece>();
                if (false == prevPiece.IsBarricade && prevPiece.Status == PIECE_STATUS.DESTROYED)
                {
                    if (dir == 0)
                    {
                        return true;
                    }
                    else
                    {
                        // 좌우측에 해당하는 컬럼이라면
                        var lowestExistedPiece = GetFirstActivePieceInColumn(col + dir, row);
                        if (lowestExistedPiece != null && lowestExistedPiece.GetComponent<Piece>().IsBarricade)
                        {
                            // 최하단 조각이 바리게이트라면 낙하 가능
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }


    /// <summary>
    /// 보드 범위 내에 있는지 체크
    /// </summary>
    public static bool IsBoundSafe(Vector2 target)
    {
        // Negative values are rejected before the int cast, because the cast truncates toward
        // zero: x = -0.5 would become column 0 and pass.
        if (target.x < 0) return false;
        if (target.y < 0) return false;

        int col = (int)target.x;
        int row = (int)target.y;

        return col >= 0 && col < PuzzleDataManager.MaxColumn && row >= 0 && row < PuzzleDataManager.MaxRow;
    }

    public static bool IsColorBomb(Piece piece)
    {
        return piece.PieceType == PIECE_TYPE.COLOR;
    }

    /// <summary>
    /// Returns NONE unless both pieces are bombs. p1 decides the branch: a COLOR type is checked
    /// first, then a line category, then AREA. A bomb p1 that matches none of these also yields
    /// NONE.
    /// </summary>
    public static SPECIAL_BOMB GetSpecialBomb(Piece p1, Piece p2)
    {
        SPECIAL_BOMB ret = SPECIAL_BOMB.NONE;
        if (p1.IsBomb == false || p2.IsBomb == false)
        {
            return ret;
        }

        // 우선 색폭탄 이펙트
        if (p1.PieceType == PIECE_TYPE.COLOR)
        {
            // Example: p1 a color bomb and p2 an area bomb gives AREA_COLOR. Any p2 category other
            // than a line or AREA gives COLOR_COLOR.
            if (p2.Category == PIECE_CATEGORY.HLINE)
            {
                ret = SPECIAL_BOMB.LINE_COLOR;
            }
            else if (p2.Category == PIECE_CATEGORY.VLINE)
            {
                ret = SPECIAL_BOMB.LINE_COLOR;
            }
            else if (p2.Category == PIECE_CATEGORY.AREA)
            {
                ret = SPECIAL_BOMB.AREA_COLOR;
            }
            else
            {
                ret = SPECIAL_BOMB.COLOR_COLOR;
            }
        }
        // 가로줄 or 세로줄 이펙트
        else if (p1.Category == PIECE_CATEGORY.HLINE || p1.Category == PIECE_CATEGORY.VLINE)
        {
            if (p2.Category == PIECE_CATEGORY.HLINE)
            {
                ret = SPECIAL_BOMB.LINE_LINE;
            }
            else if (p2.Category == PIECE_CATEGORY.VLINE)
            {
                ret = SPECIAL_BOMB.LINE_LINE;
            }
            else if (p2.Category == PIECE_CATEGORY.AREA)
            {
                ret = SPECIAL_BOMB.LINE_AREA;
            }
            else
            {
                // A line p1 paired with any other p2 category, for example a color bomb, gives
                // LINE_COLOR.
                ret = SPECIAL_BOMB.LINE_COLOR;
            }
        }
        // 지역 폭탄 이펙트
        else if (p1.Category == PIECE_CATEGORY.AREA)
        {
            if (p2.Category == PIECE_CATEGORY.HLINE)
            {
                ret = SPECIAL_BOMB.LINE_AREA;
            }
            else if (p2.Category == PIECE_CATEGORY.VLINE)
            {
                ret = SPECIAL_BOMB.LINE_AREA;
            }
            else if (p2.Category == PIECE_CATEGORY.AREA)
            {
                ret = SPECIAL_BOMB.AREA_AREA;
            }
            else
            {
                ret = SPECIAL_BOMB.AREA_COLOR;
            }
        }

        return ret;
    }

    // 모든 위치를 반환
    public static List<Vector2> GetAllPieces()
    {
        // Lists every board coordinate row by row, whether or not the cell holds a piece.
        List<Vector2> ret = new List<Vector2>();

        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                ret.Add(new Vector2(col, row));
            }
        }

        return ret;
    }

    /// <summary>
    /// Turns every live, non-bomb piece of the bomb's type into a bomb. The bomb's category value
    /// decides the kind: below 3 gives a random category, otherwise AREA.
    /// </summary>
    public static void MakeSamePieceBomb(Piece bombPiece)
    {
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                var obj = GetObjectFromList(col, row);
                if (obj == null) continue;
                Piece p = obj.GetComponent<Piece>();
                if (p.Status == PIECE_STATUS.DESTROYED) continue;
                if (p.IsBomb) continue;

                if (p.PieceType == bombPiece.PieceType)
                {
                    if ((int)bombPiece.Category < 3)
                    {
                        // Random.Range with int arguments excludes the maximum, so the category
                        // value is 1 or 2.
                        p.Category = (PIECE_CATEGORY)UnityEngine.Random.Range(1, 3);
                    }
                    else
                    {
                        p.Category = PIECE_CATEGORY.AREA;
                        // Converted area bombs get Life 0 and RemoveDelayCount 2.
                        p.Life = 0;
                        p.RemoveDelayCount = 2;
                    }

                    p.UpdateImage();
                }
            }
        }
    }

    //// 세개 라인을 동시에 지우는 함수
    public static List<Vector2> GetThreeLinePieces(Piece bombPiece)
    {
        // HLINE takes the rows above, at and below the bomb, and VLINE takes the columns left, at
        // and right of it. A line effect is drawn for each row or column taken. Any other category
        // returns an empty list and draws nothing.
        List<Vector2> retList = new List<Vector2>();

        var up = new Vector2(0f, 1f) + bombPiece.PositionMap;
        var down = new Vector2(0f, -1f) + bombPiece.PositionMap;
        var left = new Vector2(-1f, 0f) + bombPiece.PositionMap;
        var right = new Vector2(1f, 0f) + bombPiece.PositionMap;

        switch (bombPiece.Category)
        {
            case PIECE_CATEGORY.HLINE:
                {
                    if (IsBoundSafe(up))
                    {
                        // Union and Distinct merge each line without duplicates. A neighbouring
                        // row that is off the board is skipped along with its drawing.
                        retList = retList.Union(GetEntireRow((int)up.y)).Distinct().ToList();
                        PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.HLINE, (int)up.x, (int)up.y);
                    }

                    retList = retList.Union(GetEntireRow((int)bombPiece.PositionMap.y)).Distinct().ToList();
                    PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.HLINE, (int)bombPiece.PositionMap.x, (int)bombPiece.PositionMap.y);

                    if (IsBoundSafe(down))
                    {
                        retList = retList.Union(GetEntireRow((int)down.y)).Distinct().ToList();
                        PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.HLINE, (int)down.x, (int)down.y);
                    }
                }
                break;

            case PIECE_CATEGORY.VLINE:
                {
                    if (IsBoundSafe(left))
                    {
                        retList = retList.Union(GetEntireColumn((int)left.x)).Distinct().ToList();
                        PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.VLINE, (int)left.x, (int)left.y);
                    }

                    retList = retList.Union(GetEntireColumn((int)bombPiece.PositionMap.x)).Distinct().ToList();
                    PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.VLINE, (int)bombPiece.PositionMap.x, (int)bombPiece.PositionMap.y);

                    if (IsBoundSafe(right))
                    {
                        retList = retList.Union(GetEntireColumn((int)right.x)).Distinct().ToList();
                        PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.VLINE, (int)right.x, (int)right.y);
                    }
                }
                break;
        }

        return retList;
    }

    // 십자가형 폭탄 일치 함수
    public static List<Vector2> GetCrossBombPieces(Piece bombPiece)
    {
        // Takes the bomb's full row and column. The Union keeps the shared centre cell only once,
        // and both line effects are drawn at the bomb's position.
        List<Vector2> retList = new List<Vector2>();

        retList = retList.Union(GetEntireRow((int)bombPiece.PositionMap.y)).Distinct().ToList();
        retList = retList.Union(GetEntireColumn((int)bombPiece.PositionMap.x)).Distinct().ToList();

        PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.HLINE, (int)bombPiece.PositionMap.x, (int)bombPiece.PositionMap.y);
        PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.VLINE, (int)bombPiece.PositionMap.x, (int)bombPiece.PositionMap.y);

        return retList;
    }

    /// <summary>
    /// Checks the cells one and two columns to the left (x - 1 and x - 2). If both match, the piece
    /// is rerolled so that it does not complete a horizontal three with them.
    /// </summary>
    public static void ColumnShuffle(Piece piece)
    {
        Vector2 left = piece.PositionMap + new Vector2(-1, 0);
        Vector2 right = piece.PositionMap + new Vector2(-2, 0);
        var leftObj = GetObjectFromList(left);
        var rightObj = GetObjectFromList(right);

        if (IsSameType(leftObj, piece.PieceType) && IsSameType(rightObj, piece.PieceType))
        {
            PIECE_TYPE temp = piece.PieceType;
            // The loop ends only once Shuffle leaves a type different from the starting one.
            // UpdateImage then shows the new type.
            while (piece.PieceType == temp)
            {
                piece.Shuffle();
            }
            piece.UpdateImage();
        }
    }

    /// <summary>
    /// Checks the cells at y - 1 and y - 2 and rerolls the piece if both share its type, so it does
    /// not complete a vertical three with them.
    /// </summary>
    public static void RowShuffle(Piece piece)
    {
        // 세로 일치 시 위쪽 아래쪽 검출 => ㄴㅐ가 세로줄이 아닐 경우
        Vector2 up = piece.PositionMap + new Vector2(0, -1);
        Vector2 down = piece.PositionMap + new Vector2(0, -2);
        var upObj = GetObjectFromList(up);
        var downObj = GetObjectFromList(down);

        if (IsSameType(upObj, piece.PieceType) && IsSameType(downObj, piece.PieceType))
        {
            PIECE_TYPE temp = piece.PieceType;
            while (piece.PieceType == temp)
            {
                piece.Shuffle();
            }
            piece.UpdateImage();
        }
    }

    // 십자형 검출
    public static void CrossShuffle(Piece piece)
    {
        // The four orthogonal neighbours are looked up once, before any reroll.
        Vector2 up = piece.PositionMap + new Vector2(0, -1);
        Vector2 down = piece.PositionMap + new Vector2(0, 1);
        Vector2 left = piece.PositionMap + new Vector2(1, 0);
        Vector2 right = piece.PositionMap + new Vector2(-1, 0);

        var upObj = GetObjectFromList(up);
        var downObj = GetObjectFromList(down);
        var leftObj = GetObjectFromList(left);
        var rightObj = GetObjectFromList(right);

        // Always rerolls at least once. It then keeps rerolling while the type matches any of the
        // four neighbours under IsSameType.
        piece.Shuffle();
        while (IsSameType(piece.PieceType, upObj, downObj, leftObj, rightObj))
        {
            piece.Shuffle();
        }
        piece.UpdateImage();
    }

    private static bool IsSameType(PIECE_TYPE pt, GameObject o1, GameObject o2, GameObject o3, GameObject o4)
    {
        // True if any of the four objects passes the single-object IsSameType check for pt.
        if (IsSameType(o1, pt) || IsSameType(o2, pt) || IsSameType(o3, pt) || IsSameType(o4, pt))
        {
            return true;
        }
        return false;
    }

    public static void OnShuffle()
    {
        // Goes over the board row by row and rerolls every piece except bombs, barricades and
        // treasures, including destroyed ones. Later cells are compared with neighbours that may
        // already have been rerolled.
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                var obj = GetObjectFromList(col, row);
                if (obj == null) continue;
                Piece p = obj.GetComponent<Piece>();

                if (p.IsBomb) continue;
                if (p.IsBarricade) continue;
                if (p.IsTreasure) continue;
                CrossShuffle(p);
            }
        }
    }

    /// <summary>
    /// Coordinates are truncated to int before lookup.
    /// </summary>
    public static GameObject GetObjectFromList(Vector2 position)
    {
        return GetObjectFromList((int)position.x, (int)position.y);
    }

    public static GameObject GetObjectFromList(int col, int row)
    {
        // Off-board coordinates return null. An in-bound cell may also be null if it holds no
        // piece.
        if (!IsBoundSafe(new Vector2(col, row)))
        {
            return null;
        }

        return PuzzleManager.instance.Spawner.PieceList[col, row];
    }

    /// <summary>
    /// Tries swapping the piece with each in-bound orthogonal neighbour that is not empty and not a
    /// barricade. If the piece's type would form a run at the neighbour's cell, returns the run
    /// with the neighbour's cell replaced by the piece's own cell. Barricade pieces return an empty
    /// list.
    /// </summary>
    public static List<Vector2> GetHints(Piece piece)
    {
        List<Vector2> retList = new List<Vector2>();
        List<Vector2> tempList = new List<Vector2>();

        if (piece.IsBarricade) return tempList;

        Vector2 src = piece.PositionMap;
        Vector2 left = piece.PositionMap + new Vector2(-1, 0);
        Vector2 right = piece.PositionMap + new Vector2(1, 0);
        Vector2 up = piece.PositionMap + new Vector2(0, 1);
        Vector2 down = piece.PositionMap + new Vector2(0, -1);


        if (IsBoundSafe(left))
        {
            retList.Add(left);
        }
        if (IsBoundSafe(right))
        {
            retList.Add(right);
        }
        if (IsBoundSafe(up))
        {
            retList.Add(up);
        }
        if (IsBoundSafe(down))
        {
            retList.Add(down);
        }

        foreach (Vector2 v in retList)
        {
            var obj = PuzzleManager.instance.Spawner.PieceList[(int)v.x, (int)v.y];
            if (obj == null || obj.GetComponent<Piece>().IsBarricade) continue;

            tempList.Clear();

            // Only the array entries are swapped; Piece.PositionMap is unchanged. The second Swap
            // below must run before any return, or the board would stay swapped.
            Swap(src, v);

            // After the swap the piece sits at v, so the searches are centred on v.
            List<Vector2> row = GetMatchesInRow(piece.PieceType, (int)v.y, (int)v.x);
            List<Vector2> col = GetMatchesInColumn(piece.PieceType, (int)v.x, (int)v.y);

            if (row.Count >= PuzzleDataManager.MINMUM_MATCH_COUNT)
            {
                tempList = row;
            }

            // When both a row and a column run qualify, the column result replaces the row result.
            if (col.Count >= PuzzleDataManager.MINMUM_MATCH_COUNT)
            {
                tempList = col;
            }

            Swap(src, v);

            if (tempList.Count >= PuzzleDataManager.MINMUM_MATCH_COUNT)
            {
                // Example: red piece at (2,0), reds at (0,1) and (1,1), neighbour up (2,1). The
                // row run [(0,1),(1,1),(2,1)] becomes [(0,1),(1,1),(2,0)], the cells the player
                // would move or match.
                tempList.Add(src);          // src 위치를 포함 시킨다. 
                tempList.Remove(v);
                return tempList.Distinct().ToList();
            }
        }

        tempList.Clear();

        return tempList;
    }

    /// <summary>
    /// Starts true, so MakeHint does nothing until ResetHintCache is first called.
    /// </summary>
    private static bool m_IsHintCached = true;
    /// <summary>
    /// Holds the current hint cells. MakeHint replaces this list with the result of GetHints.
    /// </summary>
    private static List<Vector2> m_HintPositions = new List<Vector2>();

    public static void ResetHintCache()
    {
        m_IsHintCached = false;
    }

    public static List<Vector2> HintPosition
    {

        get { return m_HintPositions; }

    }

    public static void MakeHint()
    {
        // Marking the cache valid first means repeated calls skip the full board scan until the
        // next ResetHintCache.
        if (m_IsHintCached) return;

        m_IsHintCached = true;
        // Old hint pieces must be stopped before the position list is cleared, otherwise their
        // cells would be lost.
        HideHint();
        m_HintPositions.Clear();

        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                // Unity's bool conversion on GameObject is false for null or destroyed objects, so
                // empty cells are skipped.
                if (!GetObjectFromList(col, row)) continue;

                Piece p = GetObjectFromList(col, row).GetComponent<Piece>();
                m_HintPositions = GetHints(p);
                // Stops at the first piece, in row-major order, that has a hint. If none is found,
                // the list ends as the empty result of the last GetHints call.
                if (m_HintPositions.Count >= PuzzleDataManager.MINMUM_MATCH_COUNT)
                {
                    return;

                }
            }
        }

        HideHint();
    }

    public static void BlinkHint()
    {
        // Calls OnHint on the piece at each stored cell, then runs BlinkPiece as well.
        foreach (var pos in m_HintPositions)
        {
            var obj = GetObjectFromList(pos);
            if (obj != null)
            {


                GetObjectFromList(pos).GetComponent<Piece>().OnHint();
            }
        }

        BlinkPiece();
    }


    public static void HideHint()
    {
        // Works from stored positions, so it stops whatever piece currently occupies each cell.
        foreach (var pos in m_HintPositions)
        {
            var obj = GetObjectFromList(pos);
            if (obj != null)
            {
                obj.GetComponent<Piece>().StopHint();
            }
        }
    }

    /// <summary>
    /// Exchanges the two array entries only. It does nothing if either cell is empty or off the
    /// board, and calling it twice restores the original state.
    /// </summary>
    private static void Swap(Vector2 src, Vector2 dest)
    {
        GameObject obj_src = GetObjectFromList(src);
        GameObject obj_dest = GetObjectFromList(dest);

        if (obj_src == null || obj_dest == null) return;

        PuzzleManager.instance.Spawner.PieceList[(int)src.x, (int)src.y] = obj_dest;
        PuzzleManager.instance.Spawner.PieceList[(int)dest.x, (int)dest.y] = obj_src;
    }

    private static bool IsColorBombInList()
    {
        // Destroyed pieces are not skipped here, so a destroyed COLOR piece still yields true.
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                var obj = GetObjectFromList(col, row);
                if (obj == null) continue;
                Piece p = obj.GetComponent<Piece>();

                if (p.PieceType == PIECE_TYPE.COLOR)
                {
                    return true;
                }
            }
        }

        return false;
    }

    // 휘버 시 특수 스킬
    public static List<Vector2> GetFeverPieces(Vector2 target)
    {
        // Returns the in-bound orthogonal neighbours of target, excluding target itself and
        // without checking occupancy.
        List<Vector2> ret = new List<Vector2>();
        
        foreach (var f in Fever_Index)
        {
            var temp = target + f;
            if (IsBoundSafe(temp))
            {
                ret.Add(temp);
            }
        }

        return ret;
    }

    public static void BlinkPiece()
    {
        // 랜덤 색깔을 결정후
        PIECE_TYPE ran_type = (PIECE_TYPE)UnityEngine.Random.Range(0, 6);
        List<Vector2> ret = GetAllPieceOfSameType(ran_type);
        foreach (var ori in ret)
        {
            var obj = GetObjectFromList(ori);
            if (obj == null) continue;
            var piece = obj.GetComponent<Piece>();

            if(piece == null) continue;

            // Only non-bomb, touchable pieces of the chosen type get the idle effect.
            if (piece.IsBomb == false && piece.IsTouchable == true)
            {
                piece.PieceIdleEnhance();
            }
        }
    }

    // 상하좌우 범위 내에서 깨지는 블럭 부수기

    public static void BreakBarricade(Vector2 target)
    {
        // Hits every breakable piece in the four orthogonal neighbours of target.
        List<Vector2> ret = GetFeverPieces(target);
        foreach (var r in ret)
        {
            var obj = GetObjectFromList(r);
            if(obj == null) continue;

            var piece = obj.GetComponent<Piece>();

            if(piece == null) continue;

            if(!piece.IsBreakable) continue;

            // Life is decremented before the comparison. Example: Life 2 becomes 1 and only
            // ChestLifeDown runs; on the next hit Life 1 becomes 0 and the piece is destroyed with
            // RemoveOrder 5.
            if(--piece.Life > 0)
            {
                piece.ChestLifeDown();
            }
            else
            {
                piece.RemoveOrder = 5;
                piece.DestroyPiece();
            }
        }
    }


    // 리스트에 들어 있는 조각 모두 제거
    public static void DestroyPieceInList(List<Vector2> posList, int order, bool isSkill = false)
    {
        // Empty cells and objects without a Piece are skipped. The order argument is used only on
        // the skill path, applied after DestroyPieceBySkill.
        foreach (var l in posList)
        {
            var obj = GetObjectFromList(l);
            if (obj == null) continue;

            var piece = obj.GetComponent<Piece>();

            if (piece == null) continue;

            if (isSkill)
            {
                piece.DestroyPieceBySkill();
                piece.ChangeDrawOrder(order);
            }
            else
            {
                piece.DestroyPiece();
            }
        }
    }

    public static Vector2 GetRandomIndex()
    {
        // The int form of Random.Range excludes the maximum, so the result is always on the board,
        // though the cell may be empty.
        int row = UnityEngine.Random.Range(0, PuzzleDataManager.MaxRow);
        int col = UnityEngine.Random.Range(0, PuzzleDataManager.MaxColumn);

        return new Vector2(col, row);
    }

    /// <summary>
    /// Sends every live piece whose IsAutoDestoryWhenGameEnd is true to DestroyProcess, and returns
    /// whether at least one was sent.
    /// </summary>
    public static bool ExplodeAllBomb()
    {
        bool ret = false;
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                GameObject obj = GetObjectFromList(col, row);
                if (obj == null) continue;

                Piece p = obj.GetComponent<Piece>();
                if (p.Status == PIECE_STATUS.DESTROYED) continue;

                if (p.IsAutoDestoryWhenGameEnd())
                {
                    ret = true;
                    // The position (-1,-1) lies outside the board under IsBoundSafe.
                    PuzzleManager.instance.MatchProcessor.DestroyProcess(new Vector2(-1, -1), p, null, null, false);
                }
            }
        }

        return ret;
    }

    // 탭 조각의 색이 변경되었을 경우,
    // 폭탄이 사라질 시 복구 로직이 필요함
    public static void Recover()
    {
        // Repairs live pieces whose PieceType is NONE. It rebuilds type and category from the
        // sprite name in the form "<type>_<category>" of integer values, then runs match
        // processing on the piece.
        for (int row = 0; row < PuzzleDataManager.MaxRow; row++)
        {
            for (int col = 0; col < PuzzleDataManager.MaxColumn; col++)
            {
                var obj = GetObjectFromList(col, row);
                if (obj == null) continue;
                Piece p = obj.GetComponent<Piece>();

                if (p.Status == PIECE_STATUS.DESTROYED) continue;
                if (p.PieceType == PIECE_TYPE.NONE)
                {
                    Debug.LogError("RECOVERD FOUND");
                    Sprite s = p.PieceImage;

                    if (s != null)
                    {
                        string pname = s.name;

                        Debug.LogError(pname);

                        // A missing sprite, an empty name, or a name without an underscore falls
                        // back to RED with NORMAL category.
                        if (string.IsNullOrEmpty(pname))
                        {
                            p.SetPieceType(PIECE_TYPE.RED);
                            p.ChangeCategory(PIECE_CATEGORY.NORMAL);
                            continue;
                        }

                        if (false == pname.Contains("_"))
                        {
                            p.SetPieceType(PIECE_TYPE.RED);
                            p.ChangeCategory(PIECE_CATEGORY.NORMAL);
                            continue;
                        }

                        string[] token = pname.Split('_');

                        // int.Parse throws a FormatException if either token is not an integer.
                        // Example: name "3_1" gives type value 3 and category value 1.
                        var type = (PIECE_TYPE)int.Parse(token[0]);
                        var cate = (PIECE_CATEGORY)int.Parse(token[1]);

                        // A parsed TREASURE or BARRICADE type is replaced with RED, so such pieces
                        // come back as ordinary coloured pieces.
                        if (type == PIECE_TYPE.TREASURE 
                            || type == PIECE_TYPE.BARRICADE)
                        {
                            type = PIECE_TYPE.RED;
                        }

                        p.SetPieceType(type);
                        p.ChangeCategory(cate);
                    }
                    else
                    {
                        p.SetPieceType(PIECE_TYPE.RED);
                        p.ChangeCategory(PIECE_CATEGORY.NORMAL);
                    }

                    PuzzleManager.instance.MatchProcessor.PieceMatchProcess(p);
                }
            }
        }
    }

    /// <summary>
    /// The four orthogonal unit offsets. GetFeverPieces, BreakBarricade and the small burst use
    /// them.
    /// </summary>
    static Vector2[] Fever_Index = 
    {
        new Vector2(-1, 0), new Vector2(1, 0), 
        new Vector2(0, -1), new Vector2(0,  1)
    };

    /// <summary>
    /// The 8 cells surrounding a centre, with the centre excluded.
    /// </summary>
    static Vector2[] Three_x_Three_Index = 
    {
        new Vector2(-1, 1), new Vector2(1, 1), 
        new Vector2(-1, -1), new Vector2(1, -1),
        new Vector2(0, 1), new Vector2(0,  -1),
        new Vector2(-1, 0), new Vector2(1,  0),
    };

    /// <summary>
    /// All 24 cells of a 5x5 square except the centre offset (0,0).
    /// </summary>
    static Vector2[] Five_x_Five_Index = 
    {
        new Vector2(-2, -2), new Vector2(-2, -1), new Vector2(-2,  0), new Vector2(-2, 1), new Vector2(-2, 2),
        new Vector2(-1, -2), new Vector2(-1, -1), new Vector2(-1,  0), new Vector2(-1, 1), new Vector2(-1, 2),
        new Vector2( 0, -2), new Vector2( 0, -1), new Vector2( 0,  1), new Vector2( 0, 2),
        new Vector2( 1, -2), new Vector2( 1, -1), new Vector2( 1,  0), new Vector2( 1, 1), new Vector2( 1, 2),
        new Vector2( 2, -2), new Vector2( 2, -1), new Vector2( 2,  0), new Vector2( 2, 1), new Vector2( 2, 2),
    };


    /// <summary>
    /// Diagonal unit steps in opposite pairs. GetLeftRightDiagonal repeats each one until it leaves
    /// the board.
    /// </summary>
    static Vector2[] DiagonalIndexs = 
    {
        new Vector2(-1,  1), new Vector2(1, -1), 
        new Vector2( 1,  1), new Vector2(-1, -1),
    };

    /// <summary>
    /// The 3x3 ring plus the four cells two steps away orthogonally, 12 offsets in all.
    /// </summary>
    static Vector2[] Area_L_Index = 
    {
        new Vector2(-1, 1), new Vector2(1, 1), 
        new Vector2(-1, -1), new Vector2(1, -1),
        new Vector2(0, 1), new Vector2(0,  -1),
        new Vector2(-1, 0), new Vector2(1,  0),
        new Vector2(0, 2), new Vector2(0,  -2),
        new Vector2(-2, 0), new Vector2(2,  0),
    };
}
