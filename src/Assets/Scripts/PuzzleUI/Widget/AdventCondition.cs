/*
 * Shows the clear condition for an advent stage. The condition is either a set of piece targets or
 * a target score, chosen by the advent data's type. Init reads PuzzleDataManager.AdventData, or
 * hides the widget when that data is null. For piece mode, it clones the prefab once per detail
 * entry and keeps a label and target for each clone. UpdateCondtion then lowers each label by the
 * pieces destroyed so far. Score mode shows the score label and stores a target score taken from
 * the user data proxy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// アドベントダンジョン達成条件の表示クラスです
public class AdventCondition : UIWidget
{
	[SerializeField]
	private NumberManager m_ScoreLabel;

	[SerializeField]
	private GameObject m_PiecePrefab;


	private ApiData.Advent m_AdventData;
	private int m_TargetScore;

	private List<AdventPiece> m_AdventPieceList;
	/// <summary>
	/// The row is the piece index and the column is the piece count minus one. With three pieces
	/// the x offsets are -76, 0 and 76; with two they are -38 and 38; one piece gets 0.
	/// </summary>
	private int[,] m_PieceXPositions = new int[,] {
		{0, -38, -76},
		{0, 38, 0},
		{0, 0, 76},
	};

	public List<AdventPiece> AdventViewList { get { return m_AdventPieceList; } }

	// UIWidget を使用する場合は必ず呼ぶ
	// 自身の初期化
	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

        // The widget stays hidden with m_AdventData null, so UpdateCondtion must not be called in
        // that case.
        if (PuzzleDataManager.AdventData == null)
        {
            this.Hide();
            return;
        }

		m_AdventData = PuzzleDataManager.AdventData;
		SetupCondition();
	}

	private void SetupCondition()
	{
		switch((ADVENT_MODE)m_AdventData.type){
			case ADVENT_MODE.PIECE:
				PieceCondition();
				break;
			case ADVENT_MODE.SCORE:
				ScoreCondition();
				break;
		}
	}

	// ピース指定の場合
	private void PieceCondition()
	{
		var details = m_AdventData.detail;
		if(details == null)
		{
			return;
		}

		m_AdventPieceList = new List<AdventPiece>();

		int totalElement = details.Count;
		for (int i = 0; i < totalElement; ++i)
		{
			var adventPiece = Instantiate(m_PiecePrefab);
			adventPiece.transform.SetParent(m_PiecePrefab.transform.parent, false);
			adventPiece.SetActive(true);

			Image icon = adventPiece.GetComponent<Image>();
			icon.sprite = PieceSpawner.GetSpriteByName(details[i].condition);

			Text condText = Helper.FindChild<Text>(adventPiece.transform, "Count" );
			// A clone with no "Count" child text stays on screen but is not added to the list, so
			// it is never updated.
			if(condText == null) continue;
			condText.text = string.Format("{0:n0}", details [i].targetAmount);

			//配置
			Vector3 vec = adventPiece.transform.localPosition;
			vec.x += m_PieceXPositions[i, totalElement - 1];
			adventPiece.transform.localPosition = vec;

			// 表示内容を更新する場合があるため
			AdventCondition.AdventPiece piece = new AdventCondition.AdventPiece();
			piece.Target		= details[i].targetAmount;
			piece.Condition		= details[i].condition;
			piece.Label			= condText;
			m_AdventPieceList.Add(piece);

		}
	}

	// スコア指定の場合
	public void ScoreCondition()
	{
		m_ScoreLabel.gameObject.SetActive(true);

		SetupTargetScore();
		ShowScore();
	}

	// スコアを表示する
	private void ShowScore()
	{
	}

	// スコアのノルマを計算し、設定する
	public void SetupTargetScore()
	{
		m_TargetScore = StaticMonoBehaviour<UserDataManager>.instance.Proxy.CalculateTargetScore;
	}

	/// <summary>
	/// This needs Init to have set m_AdventData, and in piece mode it also needs the list that
	/// PieceCondition builds.
	/// </summary>
	public void UpdateCondtion()
	{
		switch((ADVENT_MODE)m_AdventData.type){
			case ADVENT_MODE.PIECE:
				UpdatePiece();
				break;
			case ADVENT_MODE.SCORE:
				ShowScore();
				break;
		}
	}

	// ピース指定の達成状況を更新する
	private void UpdatePiece()
	{
		for(int num = 0; num < m_AdventPieceList.Count; ++num)
		{
			AdventPiece piece = m_AdventPieceList[num];

			// Finished pieces are skipped, so their label stays at 0.
			if(piece.Complete) continue; // 達成済みの場合表示を更新する必要はない

			// The condition string has the form "type_category", with both parts as integers; only
			// the type decides which counter is read.
			string[] conditions = piece.Condition.Split(new char[] {'_'});
			PIECE_TYPE type = (PIECE_TYPE)int.Parse(conditions[0]);
			PIECE_CATEGORY category = (PIECE_CATEGORY)int.Parse(conditions[1]);

			int target = piece.Target;
			int result = 0;
			if (type == PIECE_TYPE.TREASURE) {
				// Treasure pieces count the treasure chests collected; other types read the
				// destroyed count for that type, or 0 if nothing was destroyed.
				result = PuzzleManager.instance.MatchProcessor.TreasureChestCount.Count;
			} else {
				if (PuzzleManager.instance.MatchProcessor.DestroyedPiecesType.ContainsKey (type)) {
					result = PuzzleManager.instance.MatchProcessor.DestroyedPiecesType [type];
				}
			}

			// Remaining = target - destroyed. For example, a target of 30 with 34 destroyed gives
			// -4, which is shown as 0 and marks the piece complete.
			int count = target - result;
			if( count <= 0 ) 
            {
				count = 0;                  // 範囲を超えて消している可能性があるため、0固定に
				piece.Complete  = true;
			}
			piece.Label.text = string.Format("{0:n0}", count);
		}
	}

	/// <summary>
	/// This is the state kept for each piece target, so later updates can rewrite its label.
	/// </summary>
	public class AdventPiece
	{
		public int     	Target;
		public Text		Label;
		public string	Condition;
		public bool		Complete;
	}
}
