/*
 * Shows the player's own entry in an event ranking. SetData fills in the rank and score unless
 * only icons are wanted, then switches icons and labels by ranking type. SetRankNum turns the rank
 * into a crown sprite or a number.
 */
using UnityEngine;
using UnityEngine.UI;

using ApiData;

/// <summary>
/// ランキング
/// </summary>
public class MyRankMessage : MonoBehaviour {
	[SerializeField]
	private Text rankNum;
	[SerializeField]
	private Image iconCrown;
	[SerializeField]
	private GameObject icon;
	[SerializeField]
	private GameObject icon_score;
	[SerializeField]
	private NumberManager score;
	[SerializeField]
	private GameObject m_TxtKilo;

	public Sprite iconCrown1;
	public Sprite iconCrown2;
	public Sprite iconCrown3;
	public Sprite iconCrownOthers;

	public Sprite highScoreSprite;
	public Sprite evPointSprite;

	[SerializeField]
	private GameObject m_CumulateText;

	
	/// <summary>
	/// スコアーランキング設定
	/// </summary>
	/// <param name="myEventRanks">My event ranks.</param>
	/// <param name="typeIcon">Type icon.</param>
	public void SetData(ApiData.MyEventRanks myEventRanks, int typeIcon, int typeRanking, bool onlyDrawIcons=false){
		// With onlyDrawIcons true, the rank text, crown and score keep their current values, and
		// only the icons and labels below are updated.
		if (onlyDrawIcons == false) {
			// ランキング番号設定	
			SetRankNum (myEventRanks.my.rank);
			// ボネ数設定
			score.forceSetValue (myEventRanks.my.score);
		}
		//イベントランキング種別
		if (typeRanking == 1) {
			//プレイアイコン
			// 種別変更
			if (0 < typeIcon) {	
				// The sprite name is built from typeIcon, so typeIcon 2 loads "pointIcon2"; zero
				// or a negative value keeps the icon's current sprite.
				StaticMonoBehaviour<ResourceManager>.instance.SetupPuzzleBg("pointIcon" + typeIcon, icon.GetComponent<Image>());
			}
			icon.SetActive (true);
		} else {
			//スコア種別
			icon_score.SetActive (true);

			// Objects in this method are only switched on and never off, so type 3 adds the
			// distance label next to the score icon. The cumulative frame is hidden only for type
			// 2.
			if (typeRanking == 3) {
				//距離ランキング
				m_TxtKilo.SetActive(true);
			}
		}
		// 累計枠の制御
		m_CumulateText.SetActive(typeRanking != 2);
	}

	/// <summary>
	/// ランキング番号設定
	/// </summary>
	/// <param name="rank">Rank.</param>
	private void SetRankNum(int rank){
		rankNum.text = string.Empty;
		if (rank == 1) {
			iconCrown.sprite = iconCrown1;
		} else if (rank == 2) {
			iconCrown.sprite = iconCrown2;
		} else if (rank == 3) {
			iconCrown.sprite = iconCrown3;
		} else {
			// Ranks 1 to 3 get their own crown and no number. Any other positive rank shows its
			// number with the generic crown, and zero or a negative rank shows no number.
			if(rank <= 0){
				rankNum.text = string.Empty;
			}else{
				rankNum.text = rank.ToString();
			}
			iconCrown.sprite = iconCrownOthers;
		}
	}
}
