/*
 * Holds the party's hero icons and one HP pool for the whole party. Icons are cloned under this
 * transform, and ComputeHp then sums their HP. Two values are kept: hp changes at once through
 * Damage and Heel, while animeHp trails it in the performance methods that move the bars and the
 * label. UpdateUI snaps the display back to hp. A tap on an icon sets ClickTarget and fills the
 * skill menu unless ClickLock is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// パーティのアイコンとパーティ全体のHPを管理する
/// </summary>
public class QuestHeroHolder : MonoBehaviour {

	[SerializeField]
	private QuestHeroIcon iconPrefab;

	[SerializeField]
	private Image imageHp;
	[SerializeField]
	private Image imageHpBack;
	[SerializeField]
	private Text textHp;

	public QuestSkillMenu skillMenu;

	public int hp;
	private int maxHp;
	private int animeHp;

	public List<QuestHeroIcon> icons{
		get;
		private set;
	} = new List<QuestHeroIcon>();

	public QuestHeroIcon ClickTarget{
		get;
		private set;
	}

	public bool ClickLock{
		get;
		set;
	}

	public QuestEnemyIcon LastAttackEnmey{
		get;
		set;
	}

	public QuestHeroIcon CreateAndAdd(){
		// Deactivating the prefab first makes every clone start inactive until its icon is set up
		// and shown.
		iconPrefab.gameObject.SetActive(false);
		var icon = Instantiate(iconPrefab, transform);
		icons.Add(icon);
		return icon;
	}

	/// <summary>
	/// パーティのHPはキャラのHPの合計
	/// </summary>
	public void ComputeHp(){
		// Run this after all icons are added. It also resets hp to full, so calling it mid-quest
		// discards any damage taken.
		maxHp = 0;
		foreach(var icon in icons){
			maxHp += icon.hp;
		}
		hp = maxHp;
		animeHp = hp;
	}

	public int GetMaxHp(){
		return maxHp;
	}

	/// <summary>
	/// 回復量はキャラの回復力の合計
	/// </summary>
	public int GetMaxHeel(){
		int heel = 0;
		foreach(var icon in icons){
			heel += icon.heel;
		}
		return heel;
	}

	public void Damage(int damage){
		// Clamped at 0. For example, hp 30 with damage 50 gives 0.
		hp = Mathf.Max(0, hp - damage);
	}

	public void Heel(int heel){
		// Capped at maxHp. For example, maxHp 1000, hp 900 and heel 300 give 1000.
		hp = Mathf.Min(maxHp, hp + heel);
	}

	public bool IsHpZero(){
		return hp <= 0;
	}

	public void DamagePerformance(int damage){
		animeHp = Mathf.Max(0, animeHp - damage);
		// For example, maxHp 1000, animeHp 800 and damage 300 give animeHp 500 and rate 0.5.
		float rate = animeHp / (float)maxHp;

		imageHp.fillAmount = rate;
		// The front bar drops at once and the back bar follows over 0.5 s, showing the lost
		// portion. HeelPerformance reverses this: the back bar jumps and the front bar grows.
		imageHpBack.DOFillAmount(rate, 0.5f);
		textHp.text = animeHp + "/" + maxHp;
	}

	public void HeelPerformance(int heel){
		animeHp = Mathf.Min(maxHp, animeHp + heel);
		float rate = animeHp / (float)maxHp;

		imageHpBack.fillAmount = rate;
		imageHp.DOFillAmount(rate, 0.5f);
		textHp.text = animeHp + "/" + maxHp;
	}

	/// <summary>
	/// スキルターンの表示を進める。ターンが0になったキャラはスキル使用可能の演出
	/// </summary>
	public void SkillTurnPerformance(){
		foreach(var icon in icons){
			// An icon whose skill turn reached zero but is not yet marked usable gets the ready
			// effect. Every other icon, including ones already usable, advances its turn display.
			if(icon.IsSkillTurnZero() && !icon.IsSkillOK()){
				icon.SkillMaxPerformer();
			}else{
				icon.SkillNextPerformer();
			}
		}
	}

	public void UpdateUI(){
		animeHp = hp;
		float rate = hp / (float)maxHp;
		imageHp.fillAmount = rate;
		imageHpBack.fillAmount = rate;
		textHp.text = hp + "/" + maxHp;

		foreach(var icon in icons){
			icon.UpdateUI();
		}
	}

	public void ShowHolder(bool isShow){
		foreach(var icon in icons){
			icon.Show(isShow);
		}
	}

	public void AllActive(){
		foreach(var icon in icons){
			icon.Active();
		}
	}

	/// <summary>
	/// 立ち絵をアイコンの真上に合わせる
	/// </summary>
	public void RestStandCutinPosition(){
		foreach(var icon in icons){
			// Moves the cut-in's parent so that only its x matches the icon. Its y and z are kept.
			var standTrans = icon.attackCutIn.transform.parent;
			var pos = standTrans.position;
			pos.x = icon.ThisTrans.position.x;
			standTrans.position = pos;
		}
	}

	/// <summary>
	/// キャラアイコンのタップ（スキルメニューを開く）
	/// </summary>
	public void OnClick(QuestHeroIcon icon){
		// While locked, a tap is ignored and the previous ClickTarget stays.
		if(ClickLock){
			return;
		}
		ClickTarget = icon;
		skillMenu.SetParam(icon);
	}

	public void ClearClick(){
		ClickTarget = null;
	}
}
