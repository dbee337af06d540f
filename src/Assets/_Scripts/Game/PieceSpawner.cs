/*
 * Builds and refills the puzzle board of piece GameObjects held in PieceList, indexed [column,
 * row]. Setting IsRespawn makes Update call Respawn. Respawn loads colour rates and category
 * incidences from the data manager, destroys the current pieces and lays out a new board from
 * startPieces and startPieceCategory, or from a PieceRandomGenerator board when none is given. It
 * places that board one board height up and then drops it. Later refills go through Collect and
 * SpawnPiece: destroyed pieces are queued, and SpawnPiece reuses them for empty or destroyed
 * cells, drawing type and category from the weighted properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class PieceSpawner : MonoBehaviour
{
    /// <summary>
    /// Folder under Resources loaded by LoadPieceSprites; sprites are looked up by the
    /// "type_category" names that GetSpriteName builds.
    /// </summary>
    private const string SPRITE_PATH = "Texture/BlockType";

    /// <summary>
    /// Polled each frame by Update; setting it true triggers one Respawn, and Update clears it
    /// straight away.
    /// </summary>
    public bool IsRespawn;

    [SerializeField]
    private GameObject PiecePrefab;
    public GameObject PiecesHolder;
    /// <summary>
    /// Current board as [column, row]; a cell may be null or hold a piece whose status is DESTROYED
    /// until SpawnPiece refills it.
    /// </summary>
    public GameObject[,] PieceList;

    /// <summary>
    /// Flat board layouts indexed x + y * MaxColumn, read once by StartSpown and set to null
    /// afterwards.
    /// </summary>
    public List<int> startPieces;
    public List<int> startPieceCategory;
    /// <summary>
    /// Per-column count of pieces spawned in the current SpawnPiece pass, used to stack new pieces
    /// above the board so they don't overlap.
    /// </summary>
    private int[] RowIndexOfColumn;
    private bool m_IsInitailSpawned;
    /// <summary>
    /// Entries are matched against board indexes during StartSpown and removed once applied, so
    /// each takes effect at most once.
    /// </summary>
    public List<StartAppear.PieceData> StartAppearBombs = new List<StartAppear.PieceData> ();

    private List<string[]> m_DebugData;
    /// <summary>
    /// Destroyed piece objects handed in through Collect; Spawn reuses them instead of
    /// instantiating new ones.
    /// </summary>
    private Queue<GameObject> m_RecycleObjects = new Queue<GameObject>();
    private Sprite[] PieceSprites;
    /// <summary>
    /// Both this and m_Incidences are assigned in Respawn; RandomPiece and RandomCategory read
    /// them, so neither may run before the first Respawn.
    /// </summary>
    private float[] m_Rates;
    private int[] m_Incidences;

    private bool m_TutorialSpawn;
	
	/// <summary>
	/// Pieces start this many rows above their target row, one full board height higher.
	/// </summary>
	private int SpawnPoint {
		get {
			return PuzzleDataManager.MaxRow;
		}
	}

    /// <summary>
    /// Weighted pick: rate in [0,100] is compared with running sums of m_Rates, and the first index
    /// whose sum reaches it wins. With rates {20,20,20,20,20,0} and rate 45 the sums go 20, 40, 60,
    /// so the result is 2. A zero first rate falls back to a uniform 0–4, and if no sum reaches
    /// rate the result is 0.
    /// </summary>
    public int RandomPiece {
		get {
			float rate = UnityEngine.Random.Range( 0.0f, 100.0f );
			float sum = 0.0f;
			int result = 0;
			if(m_Rates[0] == 0)
				return UnityEngine.Random.Range( 0, 5 );
			for( int i = 0; i < m_Rates.Length; ++i ) {
				sum += m_Rates[i];
				if( rate <= sum ) {
					result = i;
					
					break;
				}
			}
			
			return result;
		}
    }

    /// <summary>
    /// Each incidence slot with a positive count gets a 1 in (Length + 1) chance to be chosen,
    /// spending one from its count. A slot chosen later replaces an earlier one, and with none
    /// chosen the result is NORMAL; with three slots, each draw is from 0–3.
    /// </summary>
    public int RandomCategory {
        get {
			PIECE_CATEGORY result = PIECE_CATEGORY.NORMAL;
			for (int i=0; i<m_Incidences.Length; ++i) {
				if (m_Incidences [i] > 0) {
					int rand = UnityEngine.Random.Range (0, m_Incidences.Length + 1);
					if (rand == i) {
						m_Incidences[i]--;
						result = PuzzleDataManager.ConvertIncidenceToCategory (i);
					}
				}
			}
			
			return (int)result;
        }
    }

    /// <summary>
    /// Changes the sprite on the prefab itself, so every Instantiate after this copies that sprite.
    /// </summary>
    private Sprite PrefabSprite {
        set {
            PiecePrefab.transform.Find( "Render" ).GetComponent<SpriteRenderer>().sprite = value;
        }
    }
    
	/// <summary>
	/// One zero per board cell, the category list used when no start categories were supplied.
	/// </summary>
	public static List<int> MakeDefaultCategorys() {
		return new List<int>(Enumerable.Repeat(0, PuzzleDataManager.MaxColumn * PuzzleDataManager.MaxRow));
	}

    private void Awake() {
        LoadPieceSprites();
        PieceList = new GameObject[PuzzleDataManager.MaxColumn, PuzzleDataManager.MaxRow];
        RowIndexOfColumn = new int[PuzzleDataManager.MaxColumn];
        // SpawnPiece does nothing until this flag is set.
        m_IsInitailSpawned = true;
    }
	
    private void LoadPieceSprites() {
        PieceSprites = Resources.LoadAll<Sprite>( SPRITE_PATH );
    }

    private void Update() {
        if( IsRespawn ) {
            IsRespawn = false;
            Respawn();
        }
    }

    /// <summary>
    /// Searches the sprites loaded by the spawner reached through PuzzleManager.instance;
    /// FirstOrDefault gives null when no sprite has that name.
    /// </summary>
    public static Sprite GetSpriteByName( string spriteName ) {
        return PuzzleManager.instance.Spawner.PieceSprites
                                        .FirstOrDefault( ( Sprite s ) => s.name == spriteName );
    }
	
	/// <summary>
	/// For example, type 3 with category 0 gives "3_0".
	/// </summary>
	public static string GetSpriteName(int type, int cat) {
		return string.Format("{0}_{1}",type, cat);
	}
	
	public static string GetSpriteName(PIECE_TYPE type, PIECE_CATEGORY cat) {
		return GetSpriteName((int)type, (int)cat);
	}

    private void StartSpown()
    {
        // With no prepared layout, an error is logged, a board is generated here, and every
        // category defaults to 0.
        if(startPieces == null || startPieces.Count == 0) {
        	Debug.LogError("ピースの先行生成がされていません");
        	var o = new PieceRandomGenerator();
        	o.MakePieces();
            this.startPieces = o.startPieces;
            this.startPieceCategory = MakeDefaultCategorys();
        }
		
		// Fills from the top row down; index maps (x, y) into the flat lists, so x = 2, y = 1
		// gives 2 + MaxColumn.
		for( int y = PuzzleDataManager.MaxRow - 1; 0 <= y; --y ) {
			for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
				int index = x + y * PuzzleDataManager.MaxColumn;
				int type = startPieces[index];
				int category = startPieceCategory[index];
				// Must come before Instantiate, since the clone takes whatever sprite the prefab
				// holds at that moment.
				PrefabSprite = GetSpriteByName( GetSpriteName( type, category ) );
				
				GameObject instance = UnityEngine.Object.Instantiate( PiecePrefab ) as GameObject;
				Vector3 initPos = Vector3.zero;
				initPos.x = x;
				// Placed one board height above the target row; DropAll below moves the pieces
				// down.
				initPos.y = y + SpawnPoint;
				initPos.z = 0;
				instance.SetActive( true );
				instance.transform.SetParent( PiecesHolder.transform );
				instance.transform.localPosition = initPos;
				instance.name = string.Format( "{0}_{1}", x, y );
				
				Piece piece = instance.GetComponent<Piece>();
				piece.PieceType = (PIECE_TYPE)type;
                piece.Category = (PIECE_CATEGORY)category;
				// The bomb override runs before SetupPieceLife so the life matches the final
				// category.
				Skill_StartAppearBombCheck( index, piece );
				SetupPieceLife( piece );
				piece.PositionMap = new Vector2( x, y );
				piece.BaseIndex = y;
				piece.UpdateImage();

				PieceList[x, y] = instance;
			}
		}
		
		// Barricades are searched only once every cell exists, and IsStarted is set before
		// DropAll.
		PieceUtils.SearchBarricades();
		PuzzleManager.instance.Processor.IsStarted = true;
		PieceUtils.DropAll();
		
		// Cleared so a later Respawn without a new layout falls back to the random generator.
		startPieces = null;
		startPieceCategory = null;
	}
	
	/// <summary>
	/// Categories other than these three keep whatever Life the piece already has.
	/// </summary>
	private void SetupPieceLife(Piece piece) {
		switch(piece.Category) {
		case PIECE_CATEGORY.AREA:
				piece.Life = PuzzleDataManager.AREA_BOMB_LIFE;
			break;
		case PIECE_CATEGORY.BREAKABLE_ONE_LIFE:
				piece.Life = PuzzleDataManager.ONE_LIFE;
			break;
		case PIECE_CATEGORY.BREAKABLE_TWO_LIFE:
				piece.Life = PuzzleDataManager.TWO_LIFE;
			break;
		}
	}

    public void Collect( GameObject destroyedObject ) {
        m_RecycleObjects.Enqueue( destroyedObject );
    }

	/// <summary>
	/// Draws a type first, then returns if the recycle queue is empty, leaving the cell for a later
	/// SpawnPiece call.
	/// </summary>
	public void Spawn( int x, int y ) {
		int piece = RandomPiece;
		
		if( m_RecycleObjects.Count <= 0 ) {
			return;
		}
		
		GameObject instance = m_RecycleObjects.Dequeue();
		
		Vector3 initPos;
		initPos = new Vector3();
		initPos.x = x;
		// The nth piece spawned in column x this pass starts n rows higher, so the third starts at
		// SpawnPoint + 2.
		initPos.y = RowIndexOfColumn[x] + SpawnPoint;
		initPos.z = 0;
		
		instance.transform.localPosition = initPos;
		Piece pos = instance.GetComponent<Piece>();
		
		// Clears the recycled object's old status before the new type and category are set.
		pos.ResetStatus();
		pos.PieceType = (PIECE_TYPE)piece;
		pos.Category = (PIECE_CATEGORY)RandomCategory;
		pos.PositionMap = new Vector2( x, y );
		pos.BaseIndex = y;
		pos.UpdateImage();

		PieceList[x, y] = instance;
		++RowIndexOfColumn[x];
	}

    /// <summary>
    /// Scans every column bottom to top, restarting that column's stack count, and refills cells
    /// that are empty or destroyed; barricade-halted cells are skipped.
    /// </summary>
    public void SpawnPiece() {
        if( m_IsInitailSpawned ) {
            for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
                RowIndexOfColumn[x] = 0;
                for( int y = 0; y < PuzzleDataManager.MaxRow; ++y ) {
                    if( PieceUtils.IsBarricadeHalt( x, y ) ) {
                        continue;
                    }
                    if( IsSpawnable( PieceList[x, y] ) ) {
                        Spawn( x, y );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rates and incidences are loaded here, before StartSpown and any later Spawn read them.
    /// </summary>
    void Respawn() {
        m_Rates = PuzzleManager.instance.DataManager.ColorRates;
        m_Incidences = PuzzleManager.instance.DataManager.Incidences;
        for( int y = 0; y < PuzzleDataManager.MaxRow; ++y ) {
            for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
                if( PieceList[x, y] != null ) {
                    Destroy( PieceList[x, y] );
                }
            }
        }
        StartSpown();
    }

    private bool IsSpawnable( GameObject chkObj ) {
        return chkObj == null || chkObj.GetComponent<Piece>().Status == PIECE_STATUS.DESTROYED;
    }

    /// <summary>
    /// A null cell counts as not idle, so a board with gaps never reports all idle.
    /// </summary>
    public bool IsAllIdle() {
        for( int y = 0; y < PuzzleDataManager.MaxRow; ++y ) {
            for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
                if( !IsIdle( PieceList[x, y] ) ) {
                    return false;
                }
            }
        }

        return true;
    }

    private bool IsIdle( GameObject obj ) {
        if( obj == null ) {
            return false;
        }
        else {
            return obj.GetComponent<Piece>().Status == PIECE_STATUS.IDLE;
        }
    }

    private void Skill_StartAppearBombCheck(int index, Piece piece)
    {
        if (this.StartAppearBombs == null || this.StartAppearBombs.Count == 0) {
            return;
        }

        // Only normal pieces can become start bombs.
        if (!piece.IsNormalPiece) return;

        for (int i = 0; i < this.StartAppearBombs.Count; i++) {
            var d = StartAppearBombs[i];
            // Stops at the first entry for this index; a colour bomb changes the type, and any
            // other entry changes the category.
            if (d.IntIndex == index) {
                if (d.IsColorBomb) {
                    piece.PieceType = PIECE_TYPE.COLOR;
                }
                else {
                    piece.Category = d.Category;
                }
                StartAppearBombs.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Expects every cell to hold a piece; the output uses the same x + y * MaxColumn layout as
    /// startPieces.
    /// </summary>
    public List<int> MakeTypeList() {
        List<int> result = new List<int>( Enumerable.Repeat( 0, PuzzleDataManager.PIECE_BOARD_NUM() ) );
        for( int y = PuzzleDataManager.MaxRow - 1; 0 <= y; --y ) {
            for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
                int index = x + y * PuzzleDataManager.MaxColumn;
                result[index] = (int)PieceList[x, y].GetComponent<Piece>().PieceType;
            }
        }

        return result;
    }
	
	/// <summary>
	/// Same layout as MakeTypeList, so the two lists line up cell for cell.
	/// </summary>
	public List<int> MakeCategoryList() {
		List<int> result = new List<int>( Enumerable.Repeat( 0, PuzzleDataManager.PIECE_BOARD_NUM() ) );
		for( int y = PuzzleDataManager.MaxRow - 1; 0 <= y; --y ) {
			for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
				int index = x + y * PuzzleDataManager.MaxColumn;
				result[index] = (int)PieceList[x, y].GetComponent<Piece>().Category;
			}
		}

		return result;
	}

    /// <summary>
    /// Destroys the prefab that PrefabSprite has been changing and drops the sprite array.
    /// </summary>
    private void OnDestroy() {
        Destroy( PiecePrefab );
        PiecePrefab = null;
        PieceSprites = null;
    }
}
