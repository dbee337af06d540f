/*
 * Models one board piece: its grid cell, type and category, and the motion it plays each frame.
 * Update runs up to three motions. A fall toward BaseIndex speeds up under gravity, and slides
 * toward ColumnPos or RowPos move at a fixed speed; -1 in any of these means no target. PieceDrop
 * picks the landing cell and rewrites the spawner's shared PieceList grid before the fall starts,
 * and a landed piece is passed to the match processor. AnimateMove plays a there-and-back swap
 * animation, and DestroyPiece starts a delayed coroutine that plays effects, counts the piece,
 * hands the object to Spawner.Collect and clears its grid cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Piece : MonoBehaviour {
    /// <summary>
    /// Sorting order restored after a destroy animation and after a NORMAL source piece ends its
    /// swap.
    /// </summary>
    public const int DEFAULT_DRAW_ORDER = 2;


    // external fields
    public Vector2 PositionMap;

    /// <summary>
    /// Cast to int to index m_OrderScale, so its value must be 0, 1 or 2.
    /// </summary>
    public PIECE_ORDER PieceOrder;
    public PIECE_TYPE PieceType;
    public PIECE_TYPE RemoveColor;
    public SPECIAL_BOMB Special;
    public PIECE_CATEGORY Category; // piece's feature;
    /// <summary>
    /// UpdateImage reads Chest.type for TREASURE pieces, so Chest must be set before a piece
    /// becomes a treasure.
    /// </summary>
    public ApiData.PuzzleChest Chest;

    public bool IsBombAffection { get; set; }

    public bool IsColorSwapped { get; set; }

    /// <summary>
    /// DetonateBomb sets this to 3 for pieces outside the bomb's own cell, then adds the chain
    /// depth for pieces it destroys.
    /// </summary>
    public int RemoveDelayCount { get; set; }

    public int Life { get; set; }

    /// <summary>
    /// Target local x for ColumnMove; -1 means no horizontal slide is pending.
    /// </summary>
    public float ColumnPos { get; set; }

    public float RowPos { get; set; }

    /// <summary>
    /// Target row of a fall. While it is not -1, Update runs DropToBase instead of the NEXT_AREA
    /// timer.
    /// </summary>
    public float BaseIndex { get; set; }

    /// <summary>
    /// Staggers destruction. RemoveDelay is DELAY_TIME * RemoveOrder, so order 3 waits three delay
    /// steps.
    /// </summary>
    public int RemoveOrder { get; set; }

    public float ChestGaugeRate { get; set; }

    public PIECE_STATUS Status { get; private set; }

    // internal fields
    private PieceRenderer m_Renderer;
    private GameObject m_HintObject;
    private Transform m_Transform;
    private PieceProcess m_Processor;
    private PieceSpawner m_Spawner;
    private Vector3 NORMAL_SCALE;
    private Vector3 SELECT_SCALE;
    private bool m_IsVisible = false;
    private int m_IndexInVertical = 0;
    private int m_IndexInHorizonal = 0;
    private int m_MoveDirInHorizonal = 0;
    /// <summary>
    /// Countdown used only to fire NEXT_AREA pieces. It runs only while the piece is not falling.
    /// </summary>
    private float m_WaitTime = 0f;
    /// <summary>
    /// Non-null while the destroy coroutine runs, so repeated DestroyPiece calls start it only
    /// once.
    /// </summary>
    private Coroutine m_destroyRoutine = null;
    /// <summary>
    /// Peak swap scale, indexed by PieceOrder: one grows to 1.15, one shrinks to 0.85, one stays at
    /// 1.
    /// </summary>
    private float[] m_OrderScale = { 1f, 1.15f, 0.85f };
    private Vector3 m_ChangingScale;
    /// <summary>
    /// Shared by ColumnMove and RowMove to time the grow-then-shrink scale, and reset to 0 on
    /// arrival.
    /// </summary>
    private float m_ElapsedTime = 0f;

    /// <summary>
    /// The destroy animation starts at 0.8 and grows by 0.05 for four frames, ending at 1.0.
    /// </summary>
    private Vector3 m_DestroyScale = new Vector3(0.8f, 0.8f, 0.8f);
    private Vector3 m_DestroyAddingScale = new Vector3(0.05f, 0.05f, 0.05f);

    // interface
    public Sprite PieceImage {
        get {
            if (m_Renderer.PieceSprite != null)
                return m_Renderer.PieceSprite;
            return null;
        }
        set {
            m_Renderer.PieceSprite = value;
        }
    }

    public bool IsNormalPiece {
        get {
            if (Category != PIECE_CATEGORY.NORMAL)
                return false;

            // Depends on the enum values AXE through WITCH being contiguous; anything outside that
            // range is not a normal piece.
            if (PieceType < PIECE_TYPE.AXE || PieceType > PIECE_TYPE.WITCH)
                return false;

            return true;
        }
    }

    public bool IsBomb {
        get {
            // Depends on enum order: any category above NORMAL up to and including AREA is a bomb,
            // and so is a COLOR type in any category.
            return ((Category > PIECE_CATEGORY.NORMAL && Category <= PIECE_CATEGORY.AREA)
                    || PieceType == PIECE_TYPE.COLOR);
        }
    }

    public bool IsTouchable {
        get {
            return (Status == PIECE_STATUS.IDLE) && (IsBarricade == false);
        }
    }

    public bool IsBarricade {
        get {
            return (PieceType == PIECE_TYPE.BARRICADE);
        }
    }

    public bool IsBreakable {
        get {
            return (PieceType == PIECE_TYPE.TREASURE);
        }
    }

    public bool IsTreasure {
        get {
            return (PieceType == PIECE_TYPE.TREASURE);
        }
    }

    public float WaitTime {
        get { return m_WaitTime; }
    }

    private float RemoveDelay {
        get {
            // Computed on each read, so changing RemoveOrder before the coroutine's wait begins
            // changes the delay.
            return PuzzleManager.DELAY_TIME * RemoveOrder;
        }
    }

    private float MoveSpeed {
        get {
            return (PuzzleManager.MOVE_DIST / PuzzleManager.MOVE_TIME);
        }
    }

    private Vector3 AddingScale {
        get {
            // Rate that takes the scale from 1 to its peak in half of MOVE_TIME. For example, with
            // index 1 the gap is 0.15, and if MOVE_TIME were 0.2 the rate would be 0.15 / 0.1 =
            // 1.5 per second; index 2 gives a negative rate, so the piece shrinks.
            float orderGap = m_OrderScale[(int)PieceOrder] - 1f;
            float scalePointSpeed = orderGap / (PuzzleManager.MOVE_TIME * 0.5f);

            return new Vector3(scalePointSpeed, scalePointSpeed, scalePointSpeed);
        }
    }

    /// <summary>
    /// Downward speed built up over the frames of one fall; set to zero on landing.
    /// </summary>
    private Vector2 fallVelocity = Vector2.zero;

    /// <summary>
    /// Bounds used by ClampScale. Only the x component is compared.
    /// </summary>
    static Vector3 minScale = new Vector3(0.76f, 0.76f, 0.76f);
    static Vector3 maxScale = new Vector3(1.15f, 1.15f, 1.15f);


    // unity
    void Awake() { Init(); }

    // method
    public void Init()
    {
        // Sets the -1 sentinels first, so the first Update neither drops nor slides the piece.
        ResetStatus();
	
		m_Transform = transform;
		// PuzzleManager.instance must already exist when this Awake runs.
		m_Spawner = PuzzleManager.instance.Spawner;
		m_Processor = PuzzleManager.instance.Processor;
		m_Renderer = GetComponentInChildren<PieceRenderer> ();
        // A child named PieceHint is required: Transform.Find returns null otherwise, and
        // .gameObject would throw.
        m_HintObject = m_Transform.Find("PieceHint").gameObject;

        // Grey is the resting tint. OnSelect lightens it to 0.65, and OnDeselect and UpdateImage
        // restore grey.
        m_Renderer.ChangeColor(Color.grey);
        SELECT_SCALE = new Vector3(1.15f, 1.15f, 1f);
        NORMAL_SCALE = Vector3.one;

        OnInit();
    }

    public void ResetStatus()
    {
        // -1 marks every motion target as inactive.
        ColumnPos = -1f;
        RowPos = -1f;
        BaseIndex = -1f;

        Status = PIECE_STATUS.IDLE;
        PieceType = PIECE_TYPE.NONE;
        RemoveColor = PIECE_TYPE.NONE;
        Special = SPECIAL_BOMB.NONE;
        Category = PIECE_CATEGORY.NORMAL;
        IsBombAffection = false;
        IsColorSwapped = false;
        RemoveDelayCount = 0;
        Life = 0;
        RemoveOrder = 0;
    }

    public virtual void OnSelect()
    {
        transform.localScale = SELECT_SCALE;

        Color selectColor = Color.white;
        selectColor.r = selectColor.g = selectColor.b = 0.65f;
        m_Renderer.ChangeColor(selectColor);
    }

    public virtual void OnDeselect()
    {
        transform.localScale = NORMAL_SCALE;
        m_Renderer.ChangeColor(Color.grey);
    }

    public virtual void OnHint()
    {
        Blink(true);
    }

    public void StopHint()
    {
        Blink(false);
    }

    public void PieceDrop()
    {
        OnDrop();

        // Looks straight down first. A result that differs from the current row means a straight
        // fall.
        m_IndexInVertical = GetIndexInVertical(PositionMap);
        m_IndexInHorizonal = (int)PositionMap.x;

        if (m_IndexInVertical != -1 && m_IndexInVertical != PositionMap.y) {
            Status = PIECE_STATUS.DROPING;

            // The grid is updated before any motion, so later searches by other pieces see this
            // piece already in its landing cell.
            m_Spawner.PieceList[(int)PositionMap.x, (int)PositionMap.y] = null;
            m_Spawner.PieceList[(int)PositionMap.x, m_IndexInVertical] = gameObject;
		
			PositionMap = new Vector2 ((int)PositionMap.x, m_IndexInVertical);
            // Setting BaseIndex starts DropToBase on the next Update.
            BaseIndex = (int)PositionMap.y;
        }
        else if (m_IndexInVertical == PositionMap.y) {
            m_IndexInHorizonal = GetIndexInHorizonal(new Vector2(PositionMap.x, PositionMap.y - 1));
            m_IndexInVertical = GetIndexInVertical(new Vector2(m_IndexInHorizonal, PositionMap.y));
            // If no neighbour is free, the column and row stay the same, so the piece lands again
            // on the next frame and is checked for matches.
            m_MoveDirInHorizonal = m_IndexInHorizonal - (int)PositionMap.x;

            Status = PIECE_STATUS.DROPING;

            m_Spawner.PieceList[(int)PositionMap.x, (int)PositionMap.y] = null;
            m_Spawner.PieceList[m_IndexInHorizonal, m_IndexInVertical] = gameObject;
			
			PositionMap = new Vector2 (m_IndexInHorizonal, m_IndexInVertical);
            BaseIndex = (int)PositionMap.y;
        }
    }

    public void Shuffle()
    {
        // Only the type changes. The sprite is not refreshed here.
        PieceType = (PIECE_TYPE)PuzzleManager.instance.Spawner.RandomPiece;
        OnShuffle();
    }

    public void UpdateImage()
    {
        int key = (int)PieceType;
        // Non-treasure pieces use chest type 0 when the sprite name is built.
        int chest_type = 0;
        if (key == (int)PIECE_TYPE.TREASURE)
        {
            chest_type = Chest.type;
            m_Renderer.SetChestGaugeCover(Chest.type);
            m_Renderer.SwitchChestGauge(true); 
        }
        
        PieceImage = PieceSpawner.GetSpriteByName(PieceSpawner.GetSpriteName(key, chest_type));
        m_Renderer.ChangeColor(Color.grey);
        m_Transform.localScale = NORMAL_SCALE;
        m_Renderer.AnimateGimic(PieceType, Category);
    }

    public void AnimateMove(Piece targetPiece)
    {
        Status = PIECE_STATUS.MOVING;
        MoveAnimation(targetPiece);
    }

    public void StopAnimateMove()
    {
        m_Renderer.StopMoveAnimation();
    }

    public void DestroyPiece()
    {
        // Any destruction restarts the auto-shuffle timer, if a shuffle controller exists.
        if (PieceUtils.ShuffleCtrl != null)
            PieceUtils.ShuffleCtrl.ResetAutoShuffleCheckTime();

        // Status changes at once, so IsTouchable is false during the removal delay.
        Status = PIECE_STATUS.UNMATCHABLE;

        if (m_destroyRoutine == null) {
            m_destroyRoutine = StartCoroutine(SelfDestroyAnimation());
        }
    }

    public void SkillAffection(System.Action cb)
    {
        m_Renderer.SkillFx(cb);
    }

    public void DestroyPieceBySkill()
    {
        SkillAffection(() =>
            {
                // Runs only after the renderer's skill effect calls back.
                PuzzleManager.instance.MatchProcessor.DestroyProcess(new Vector2(-1, -1), this, null, null);
            });
    }

    public void ChangeDrawOrder(int order)
    {
        m_Renderer.sortingOrder = order;
    }

    public void PieceIdleEnhance()
    {
        if (IsBomb == true)
            return;

        m_Renderer.SetupPieceEnhanceVisual(PieceType);
    }

    public void ChestLifeDown() {
        m_Renderer.ChestLifeDown(ChestGaugeRate);
    }

    public bool IsAutoDestoryWhenGameEnd()
    {
        // Bombs are checked first, so a COLOR-type piece returns true whatever its category.
        if (IsBomb == true)
            return true;

        if (PieceType == PIECE_TYPE.TREASURE || PieceType == PIECE_TYPE.BARRICADE)
            return false;

        if (Category == PIECE_CATEGORY.NEXT_AREA
            || Category == PIECE_CATEGORY.SPECIAL_AREA
            || Category == PIECE_CATEGORY.COIN
            || Category == PIECE_CATEGORY.EXP
            || Category == PIECE_CATEGORY.SCORE)
            return true;

        return false;
    }

    // Processes
    private void Update()
    {
        if (Status == PIECE_STATUS.DESTROYED)	// destroyed piece has no more change
            return;
        
        // A fall takes priority; the NEXT_AREA timer runs only on frames when the piece is not
        // falling.
        if (BaseIndex != -1f){
            DropToBase();
        }
        else {
            BaseIndexProcess();
        }

        // Column and row slides are checked separately, so both can advance in the same frame.
        if (IsColumnMove())
            ColumnMove(ColumnPos);

        if (IsRowMove())
            RowMove(RowPos);

        // Hides pieces placed above the visible rows, and touches the renderer only when
        // visibility changes.
        bool isvisible = m_Transform.localPosition.y < PuzzleDataManager.MaxRow - 0.5f;
        if (m_IsVisible != isvisible) {
            m_Renderer.ToogleRenderer(isvisible);
            m_IsVisible = isvisible;
        }
    }

    private void BaseIndexProcess()
    {
        BaseIndexBomb();
    }

    // special control
    private void BaseIndexBomb()
    {
        // m_WaitTime starts at 0, so a NEXT_AREA piece fires on its second idle frame and then
        // again every FADE_TIME.
        if (IsBaseAndAreaBomb()) {
            m_WaitTime = PuzzleManager.FADE_TIME;
            PuzzleManager.instance.MatchProcessor.PieceMatchProcess(this);
        }
        else {
            // The timer keeps falling for every category. A piece that becomes NEXT_AREA after a
            // long wait fires straight away.
            m_WaitTime -= Time.deltaTime;
        }
    }

    // condition
    private bool IsBaseAndAreaBomb()
    {
        return (m_WaitTime < 0 && Category == PIECE_CATEGORY.NEXT_AREA);
    }

    private bool IsColumnMove()
    {
        if (ColumnPos == -1f)
            return false;

        // Exact equality holds after arrival because ColumnMove snaps x to the target.
        if (ColumnPos == m_Transform.localPosition.x)
            return false;

        return true;
    }

    private bool IsRowMove()
    {
        if (RowPos == -1f)
            return false;

        if (RowPos == m_Transform.localPosition.y)
            return false;

        return true;
    }

    private bool IsDropable()
    {
        // True only while the piece is above its base row by more than CHECK_OFFSET; otherwise
        // DropToBase snaps it into place.
        if (BaseIndex >= m_Transform.localPosition.y)
            return false;

        return IsOverRange(BaseIndex, m_Transform.localPosition.y);
    }

    private bool IsOverRange(float val1, float val2)
    {
        return Mathf.Abs(val1 - val2) > PuzzleManager.CHECK_OFFSET;
    }

    // world
    private void DropToBase()
    {
        // Set on every falling frame, and any pending row slide is cancelled.
        Status = PIECE_STATUS.DROPING;
        RowPos = -1;

        if (IsDropable()) {
            // Physics2D.gravity.y is negative by default, so the speed grows downward each frame,
            // scaled by DROP_SPEED.
            fallVelocity.y += Physics2D.gravity.y * Time.smoothDeltaTime * PuzzleManager.DROP_SPEED;
            
            Vector3 nextMove = Vector3.zero;

            // Diagonal falls drift 6 units per second toward the new column; the clamp below stops
            // the drift past that column.
            nextMove.x += m_MoveDirInHorizonal * Time.smoothDeltaTime * 6f;
            nextMove.y += fallVelocity.y * Time.smoothDeltaTime;
            
            m_Transform.localPosition += nextMove;
        }
        else {
            fallVelocity = Vector2.zero;
            
            // Snaps exactly onto the grid cell, so float error from the fall does not remain.
            m_Transform.localPosition = new Vector3(PositionMap.x, BaseIndex, m_Transform.localPosition.z);
            AudioManager.PlayEffectAndCloseBefore(SE.SE16_PUZZLE_PIECE_BOUND , 1f);
            
            // Ends the fall; the next Update goes back to BaseIndexProcess.
            BaseIndex = -1f;
            Status = PIECE_STATUS.IDLE;
            m_Renderer.SetupAnimation(5);
            PuzzleManager.instance.MatchProcessor.PieceMatchProcess(this);
        }

        // prevent animating
        if (m_MoveDirInHorizonal > 0) {
            if (m_Transform.localPosition.x > m_IndexInHorizonal)
                m_Transform.localPosition = new Vector3(m_IndexInHorizonal, m_Transform.localPosition.y, m_Transform.localPosition.z);
        }
        else if (m_MoveDirInHorizonal < 0) {
            if (m_Transform.localPosition.x < m_IndexInHorizonal)
                m_Transform.localPosition = new Vector3(m_IndexInHorizonal, m_Transform.localPosition.y, m_Transform.localPosition.z);
        }
    }

    private void ColumnMove(float x)
    {
        Status = PIECE_STATUS.MOVING;
        m_ChangingScale = m_Transform.localScale;

        if (IsOverRange(x, m_Transform.localPosition.x)) {
            Vector3 nextMove = Vector3.zero;
            
            // The step stays under CHECK_OFFSET while the remaining distance is above it, so a
            // step can never cross the target.
            nextMove.x = ClampMoveDis(Time.smoothDeltaTime * MoveSpeed);
            
            m_ElapsedTime += Time.smoothDeltaTime;
            float movingRate = m_ElapsedTime / PuzzleManager.MOVE_TIME;
            
            Vector3 scaleChangingSpeed = AddingScale;
            // Scale grows for the first half of MOVE_TIME and shrinks after it, then is held
            // between 0.76 and 1.15.
            scaleChangingSpeed *= (movingRate > 0.5f) ? -1 : 1;
            m_ChangingScale += scaleChangingSpeed * Time.smoothDeltaTime;

            if (m_Transform.localPosition.x > x)
                m_Transform.localPosition -= nextMove;
            else if (m_Transform.localPosition.x < x)
                m_Transform.localPosition += nextMove;
            
            m_ChangingScale = ClampScale(m_ChangingScale);
            m_Transform.localScale = m_ChangingScale;
        }
        else
        {
            // Within CHECK_OFFSET: snap to the target, clear it, and restore idle state and scale.
            m_Transform.localPosition = new Vector3(x, m_Transform.localPosition.y, m_Transform.localPosition.z);
            
            ColumnPos = -1f;
            Status = PIECE_STATUS.IDLE;
            m_Transform.localScale = NORMAL_SCALE;
            
            m_ElapsedTime = 0;
        }
    }

    /// <summary>
    /// Vertical twin of ColumnMove, with the same step clamp, scale curve and arrival snap.
    /// </summary>
    private void RowMove(float y)
    {
        Status = PIECE_STATUS.MOVING;
        m_ChangingScale = m_Transform.localScale;

        if (IsOverRange(y, m_Transform.localPosition.y)) {
            Vector3 nextMove = Vector3.zero;
            
            nextMove.y = ClampMoveDis(Time.smoothDeltaTime * MoveSpeed);
            
            m_ElapsedTime += Time.smoothDeltaTime;
            float movingRate = m_ElapsedTime / PuzzleManager.MOVE_TIME;
            
            Vector3 scaleChangingSpeed = AddingScale;
            scaleChangingSpeed *= (movingRate > 0.5f) ? -1 : 1;
            m_ChangingScale += scaleChangingSpeed * Time.smoothDeltaTime;

            if (m_Transform.localPosition.y > y)
                m_Transform.localPosition -= nextMove;
            else if (m_Transform.localPosition.y < y)
                m_Transform.localPosition += nextMove;
            
            m_ChangingScale = ClampScale(m_ChangingScale);
            m_Transform.localScale = m_ChangingScale;
        }
        else
        {
            m_Transform.localPosition = new Vector3(m_Transform.localPosition.x, y, m_Transform.localPosition.z);
            
            RowPos = -1f;
            Status = PIECE_STATUS.IDLE;
            m_Transform.localScale = NORMAL_SCALE;
            
            m_ElapsedTime = 0;
        }
    }

    // helper
    private int GetIndexInVertical(Vector2 position)
    {
        // Scans down from the row below. Empty or DESTROYED cells extend the landing row, while a
        // barricade or a live piece stops the scan. For example, from row 5 with rows 4 and 3 free
        // and row 2 occupied, it returns 3; if nothing is free it returns the starting row.
        int x = (int)position.x;
        int index = (int)position.y;

        for (int i = index - 1; i >= 0; --i) {
            GameObject obj = PieceUtils.GetObjectFromList(x, i);
            if (obj == null) {
                index = i;
                continue;
            }

            Piece piece = obj.GetComponent<Piece>();
            if (piece.IsBarricade == true)
                break;

            if (piece.Status == PIECE_STATUS.DESTROYED) {
                index = i;
                continue;
            }
            break;
        }
        return index;
    }

    private int GetIndexInHorizonal(Vector2 position)
    {
        int y = (int)position.y;
        int x = (int)position.x;
        // Tries the same column, then left, then right. The first empty or DESTROYED cell wins,
        // and cells out of bounds, barricades and live pieces are skipped. If none is found, the
        // original column is returned.
        int[] shiftList = { 0, -1, 1 };

        foreach(int shift in shiftList) {
            if( !PieceUtils.IsBoundSafe(new Vector2(x + shift, y) ) ) continue;
        
            GameObject obj = m_Spawner.PieceList[x + shift, y];
            if (obj == null) {
                x += shift;
                break;
            }

            Piece piece = obj.GetComponent<Piece>();
            if (piece.IsBarricade == true) continue;

            if (piece.Status == PIECE_STATUS.DESTROYED) {
                x += shift;
                break;
            }
        }
        return x;
    }

#region special bomb function
    /// <summary>
    /// Destroys every affected piece that has no life left, except NEXT_AREA pieces. It gathers the
    /// blast areas of any bombs it hits and recurses on them one delay step later, so each chain
    /// level is removed after the one before.
    /// </summary>
    public void DetonateBomb(List<Vector2> bombAffectedVect, Vector2 skipPos, int delay)
    {
        bool nonNormalPieceExist = false;
        List<Vector2> nextList = new List<Vector2>();

        foreach (Vector2 pos in bombAffectedVect) {
            if (pos == skipPos)
                continue;

            GameObject obj = PieceUtils.GetObjectFromList(pos);
            if (obj == null)
                continue;

            Piece piece = obj.GetComponent<Piece>();
            if (piece.Status == PIECE_STATUS.DESTROYED)
                continue;

            // make the bomb avoid resetting status of target pos
            if (piece.PositionMap != PositionMap)
                piece.RemoveDelayCount = 3;

            // Pieces with Life left survive this pass. A barricade in the cell is broken along
            // with the piece.
            if (piece.Life <= 0 && piece.Category != PIECE_CATEGORY.NEXT_AREA) {
                piece.RemoveDelayCount += delay;
                PieceUtils.BreakBarricade(pos);
                piece.DestroyPiece();
            }
            
            if (piece.IsBomb) {
                nextList = nextList.Union(m_Processor.GetBombAffectedPieces(piece.PositionMap, piece.Category, piece.PieceType, piece.RemoveColor)).Distinct().ToList();
                // A bomb is counted only when its Life is exactly 0.
                if (piece.Life == 0)
                    PuzzleManager.instance.MatchProcessor.CountDestroyedBomb(piece);
                PuzzleManager.instance.MatchProcessor.ResetBomb(piece);
                nonNormalPieceExist = true;
            }
        }

        if (nonNormalPieceExist == true)
            DetonateBomb(nextList, skipPos, delay = delay + 1);
    }
#endregion

    // destroy
    private void RecycleAndRemove()
    {
        // OnRemove runs first, then the object goes to the spawner, and then its grid cell is
        // cleared.
        OnRemove();
        m_Renderer.AnimateGimicDestroy(PIECE_CATEGORY.NORMAL);
        PuzzleManager.instance.Spawner.Collect(gameObject);
        int y = (int)PositionMap.y;
        int x = (int)PositionMap.x;
        m_Spawner.PieceList[x, y] = null;

        // DESTROYED makes Update return early and lets drop searches treat this cell as free.
        Status = PIECE_STATUS.DESTROYED;
        m_Renderer.ToogleRenderer(false);
        m_IsVisible = false;
        m_Renderer.ChangeColor(Color.grey);
        m_destroyRoutine = null;
        Blink(false);
        m_Renderer.SwitchChestGauge(false);
        m_Renderer.ResetChestLifeMaterial();
    }

    private IEnumerator SelfDestroyAnimation() {
        yield return new WaitForSeconds(RemoveDelay);

        // Waits for the end of the frame so the visual changes start after that frame's rendering.
        yield return new WaitForEndOfFrame();
       
        transform.localScale = m_DestroyScale;
        m_Renderer.AnimateGimicDestroy(Category);
        if (PieceType == PIECE_TYPE.TREASURE && Chest != null)
        {
            PuzzleManager.instance.EffectManager.PlayerChestOpenEffect(PositionMap, Chest.type, Chest.obj_kind);
        }

        PuzzleManager.instance.MatchProcessor.CountDestroyedPiece(this);
        PuzzleManager.instance.TimeProcessor.TimeAddition(Category);
        AudioManager.PlayEffectAndCloseBefore(SE.SE11_PUZZLE_COMBO_ONE , 1f);
        Vector3 pos = new Vector3(PositionMap.x, PositionMap.y, 0f);
        // Colour-swapped pieces play the COLOR effect instead of their own type's effect.
        PIECE_TYPE type = IsColorSwapped ? PIECE_TYPE.COLOR : PieceType;
        PuzzleManager.instance.EffectManager.PlaySpriteEffect(pos, (int)type);

        for (int i = 0; i < 4; ++i) {
            transform.localScale += m_DestroyAddingScale;
            yield return null;
        }

        m_Renderer.ToogleRenderer(false);
        m_IsVisible = false;
        ChangeDrawOrder(DEFAULT_DRAW_ORDER);
        RecycleAndRemove();
    }

    private void MoveAnimation(Piece targetPiece) {
        OnMove();
        // The source piece is drawn one level higher, so it shows above its partner during the
        // swap.
        if(PieceOrder == PIECE_ORDER.SOURCE){
            ChangeDrawOrder(m_Renderer.sortingOrder + 1);
        }

        // Two legs: toward the target piece, then back to this piece's own position, and then
        // OnEndMoveAnimation.
        m_Renderer.PlayMoveAnimation(
            targetPiece,
            PuzzleManager.MOVE_TIME, 
            m_OrderScale[(int)PieceOrder],
            () => {
                m_Renderer.PlayMoveAnimation(
                    this, 
                    PuzzleManager.MOVE_TIME,
                    m_OrderScale[(int)PieceOrder],
                    OnEndMoveAnimation);
            } );
	}

    private void OnEndMoveAnimation() {
        Status = PIECE_STATUS.IDLE;

        // A NORMAL source resets to the default order. Other categories undo only the +1 added in
        // MoveAnimation.
        if (PieceOrder == PIECE_ORDER.SOURCE) {
            if (Category == PIECE_CATEGORY.NORMAL)
                ChangeDrawOrder(DEFAULT_DRAW_ORDER);
            else
                ChangeDrawOrder(m_Renderer.sortingOrder - 1);
        }

        // After the swap, the piece is checked for matches at its current cell.
        PuzzleManager.instance.MatchProcessor.PieceMatchProcess(this);
    }

    private void Blink(bool isBlink)
    {
        if (m_HintObject != null)
            m_HintObject.SetActive(isBlink);
    }

    // virtual function
    protected virtual void OnInit() { }
    protected virtual void OnMove() { }
    protected virtual void OnReach() { }
    protected virtual void OnDrop() { }
    protected virtual void OnMatch() { }
    protected virtual void OnShuffle() { }
    protected virtual void OnRemove() { }

    void OnDestroy()
    {
        // Runs each time a piece object is destroyed.
        Resources.UnloadUnusedAssets();
    }

    private float ClampMoveDis(float dis)
    {
        // Keeps a step just under CHECK_OFFSET, so the arrival test in ColumnMove and RowMove is
        // met before the target is passed.
        if (dis >= PuzzleManager.CHECK_OFFSET)
            dis = PuzzleManager.CHECK_OFFSET - 0.01f;
        return dis;
    }
    public static Vector3 ClampScale(Vector3 scale)
    {
        // Only x is checked; out-of-range input returns a uniform bound vector.
        if (scale.x < minScale.x) {
            return minScale;
        }
        else if (scale.x > maxScale.x) {
            return maxScale;
        }
        return scale;
    }

    public void SetStatus(PIECE_STATUS status)
    {
        Status = status;
    }

    public void SetCategory(PIECE_CATEGORY category)
    {
        Category = category;
    }

    public void ChangeCategory(PIECE_CATEGORY category)
    {
        // The same category leaves Life and the image untouched.
        if (Category == category)
            return;

        SetCategory(category);

        // Life is set from the new category; for example, BREAKABLE_TWO_LIFE gets TWO_LIFE, and
        // any category not listed gets 0.
        switch (Category) {
            case PIECE_CATEGORY.AREA:
                Life = PuzzleDataManager.AREA_BOMB_LIFE;
                break;
            case PIECE_CATEGORY.BREAKABLE_ONE_LIFE:
                Life = PuzzleDataManager.ONE_LIFE;
                break;
            case PIECE_CATEGORY.BREAKABLE_TWO_LIFE:
                Life = PuzzleDataManager.TWO_LIFE;
                break;
            default:
                Life = 0;
                break;
        }

        UpdateImage();
    }

    public void SetPieceType(PIECE_TYPE pieceType)
    {
        if (PieceType == pieceType)
            return;

        PieceType = pieceType;

        // Turning into a COLOR piece awards the time bonus of a TIME or COIN category, then makes
        // the category NORMAL without changing Life.
        if (PieceType == PIECE_TYPE.COLOR) {
            if (Category == PIECE_CATEGORY.TIME || Category == PIECE_CATEGORY.COIN) {
                PuzzleManager.instance.TimeProcessor.TimeAddition(Category);
            }

            SetCategory(PIECE_CATEGORY.NORMAL);
        }

        UpdateImage();
    }
}
