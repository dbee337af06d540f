/*
 * Handles treasure-box drops in the quest UI. Spown instantiates the box prefab under this
 * transform at a local position, plays the drop sound and the box animation, and keeps the box in
 * a pending list. TreasuAbsorptionAll flies every pending box to the header's treasure icon, where
 * each box is destroyed and counted, and then clears the list. IsAbsorptionAnime stays true for
 * the wait time plus the travel time.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class QuestTreasureSpown : MonoBehaviour {

	[SerializeField]
	private QuestPuzzleHeader questPuzzleHeader;

	[SerializeField]
	private CutinEasyAnimation treasuPrefab;
	[SerializeField]
	private RectTransform treasuIconTrans;


	private RectTransform thisTrans;

	/// <summary>
	/// Boxes dropped since the last absorption; IsDrop reports whether any are pending.
	/// </summary>
	private List<CutinEasyAnimation> dropTreasuList;


	void Awake(){
		thisTrans = GetComponent<RectTransform>();
		dropTreasuList = new List<CutinEasyAnimation>();
	}

	/// <summary>
	/// Spown the specified localPos and cb.
	/// 単発で生成する際でも、
	/// 宝箱の獲得演出用にコルーチン化しているようにみせるために生成をエフェクトクラスにお任せしている。
	/// </summary>
	/// <param name="localPos">Local position.</param>
	/// <param name="cb">Cb.</param>
	public void Spown(Vector2 localPos , Action cb=null){
		// 表示は単体で
		//演算は判断しずらい行動パターンが違うが記録では追う必要がある
		var eff = GameObject.Instantiate<CutinEasyAnimation>(treasuPrefab , thisTrans);
		var effectTrans = eff.GetComponent<RectTransform>();
		effectTrans.localPosition = localPos;
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE20_QUEST_TREASURE_BOX_DROP));
		dropTreasuList.Add(eff);
		eff.Play();
	}

	/// <summary>
	/// Absorption the specified anime.
	/// 1秒後にボタンが開いて宝箱の枚数が増える演出
	/// </summary>
	/// <param name="anime">Anime.</param>
	void Absorption(CutinEasyAnimation anime){
		var effectTrans = anime.GetComponent<RectTransform>();
		var achorAnime = anime.target.GetComponent<Animator>();
		achorAnime.SetBool("isStart",true);

		// The anchor animator starts first, and the flight begins only after
		// secTreasureAbsorptionWait.
		DOVirtual.DelayedCall(ParameterManager.instance.paramQuestBattle.secTreasureAbsorptionWait , () => {
			WaitOpenAnime(anime);
		},true);
	
	}
	void WaitOpenAnime(CutinEasyAnimation anime){
		var effectTrans = anime.GetComponent<RectTransform>();
		effectTrans.DOMove(treasuIconTrans.position , ParameterManager.instance.paramQuestBattle.secTreasureAbsorption).SetEase(Ease.InOutExpo).OnComplete(()=>{
			GameObject.Destroy(anime.gameObject);
			questPuzzleHeader.AddTreasu();
		});

	}

	/// <summary>
	/// Treasus the absorption all.
	/// 宝箱を一斉に回収演出
	/// </summary>
	public void TreasuAbsorptionAll()
	{
		IsAbsorptionAnime = true;
		for(int i = 0 ; i < dropTreasuList.Count ; i++){
			Absorption(dropTreasuList[i]);
		}
		float flushSec = ParameterManager.instance.paramQuestBattle.secTreasureAbsorptionWait;
		flushSec += ParameterManager.instance.paramQuestBattle.secTreasureAbsorption;

		// The total equals one box's wait plus flight, for example 0.5 + 0.8 gives 1.3 s. All
		// boxes start together, so one timer covers them.
		DOVirtual.DelayedCall(flushSec ,()=>{
			IsAbsorptionAnime = false;
		} ,true);

		// Each Absorption call already holds its own box, so the list can be cleared before the
		// flights end, and new drops then start a fresh batch.
		dropTreasuList.Clear();
	}

	/// <summary>
	/// Determines whether this instance is drop.
	/// 宝箱がドロップしてたらtrue
	/// </summary>
	/// <returns><c>true</c> if this instance is drop; otherwise, <c>false</c>.</returns>
	public bool IsDrop(){
		return dropTreasuList.Count != 0;
	}

	public bool IsAbsorptionAnime{
		get;
		set;
	}
}
