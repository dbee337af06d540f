/*
 * Shows one material row with an icon, a name and a used/owned count, and lets the user raise or
 * lower the count with two buttons. Setup stores the item and owned count, resets the used count
 * and wires the buttons to Up and Down. Each press clamps UseNum to 0..HaveNum, refreshes the
 * text, notifies the owner through HeaderUpdateAction and sets the buttons again from the new
 * count.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using MasterData;
using DG.Tweening;

// 素材リストに使用する素材を表示する
public class ComposeItemFrame : MonoBehaviour {
	[SerializeField] private Image icon;
	[SerializeField] private Text textItemName;
	[SerializeField] private Text textUseNum;
	[SerializeField] private EffectButton buttonUp;
	[SerializeField] private EffectButton buttonDown;

	// 表示しているアイテム
	public MasterData.ItemMaster ItemMaster { get; private set; }

	// 選択数が更新されたら
	public Action HeaderUpdateAction { private get; set; }

	// 使用する数
	public int UseNum { get; private set; }
	// 所持限界
	public int HaveNum { get; private set; }

	// アイテム数の増加をロックします
	public bool LockOverrideButtonUp { get; set; }

	// セットアップしてEventトリガー化する
	public void Setup(ItemMaster master, int num = 0) {
		ItemMaster = master;
		UseNum = 0;
		HaveNum = num;
		LockOverrideButtonUp = false;

		if(ItemMaster != null) {
			StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconById(ItemMaster.id, icon);
			textItemName.text = ItemMaster.name;
		}

		UpdateUIUsed();

		bool isHave = IsHave();
		buttonUp.SetButtonActive(isHave);
		buttonDown.SetButtonActive(isHave);
		buttonUp.OnClickWhenEffectOver = Up;
		buttonDown.OnClickWhenEffectOver = Down;
	}

	public bool IsHave() {
		return HaveNum > 0;
	}

	bool IsUseMax() {
		return UseNum >= HaveNum;
	}

	public bool IsUseZero() {
		return UseNum <= 0;
	}

	// 使用数をリセットしてUI更新
	public void ResetNum() {
		// Only the count text is refreshed here; button states and the header callback are left to
		// the caller.
		UseNum = 0;
		textUseNum.text = CardUtility.HPSlashString(UseNum, HaveNum);
	}

	// ボタンのON/OFFを使用数から設定
	public void UpdateButtonUsed() {
		// Up is disabled when the owner sets LockOverrideButtonUp or the count has reached
		// HaveNum, even if the lock is set below the owned amount; down is disabled at zero.
		bool isUpButtonLock = LockOverrideButtonUp || IsUseMax();
		buttonUp.SetButtonActive(!isUpButtonLock);
		buttonDown.SetButtonActive(!IsUseZero());
	}

	// 使用数の表示を更新する
	void UpdateUIUsed() {
		textUseNum.text = CardUtility.HPSlashString(UseNum, HaveNum);
		if(HeaderUpdateAction != null) {
			HeaderUpdateAction();// 素材UI側の合計数値計算Action
		}
	}

	void Up() {
		UseNum++;
		// Clamp after incrementing: with HaveNum 3 and UseNum 3, the increment gives 4 and Min
		// brings it back to 3.
		UseNum = Mathf.Min(HaveNum, UseNum);
		UpdateUIUsed();
		UpdateButtonUsed();
	}

	void Down() {
		UseNum--;
		UseNum = Mathf.Max(0, UseNum);
		UpdateUIUsed();
		UpdateButtonUsed();
	}
}
