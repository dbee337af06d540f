/*
 * Shows one reward in the login bonus list: its icon, its amount, and whether it has already been
 * acquired. The acquired state comes from comparing the reward's day with the player's current day
 * count. The item for the current day takes over a shared today marker image. PlayGetItemAnimation
 * later reveals and animates the acquired image.
 */
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>ログインボーナス一覧アイテム</summary>
public class ItemLoginBonus : MonoBehaviour {
	
	[SerializeField] Image _image;
	[SerializeField] Image _imageAcquired;
	[SerializeField] Animator _animatorAcquired;
	[SerializeField] Text _textCount;

	ApiData.LoginBonusData _loginBonus;
	MasterData.MstLoginBonusSpeciaReward _reward;

	public bool IsTargetDay {
		get { return _loginBonus.days == _reward.days; }
	}

	public bool IsNextDay {
		get { return (_loginBonus.days + 1) == _reward.days; }
	}

	public void Setup(ApiData.LoginBonusData loginBonus, MasterData.MstLoginBonusSpeciaReward reward, Image imageToday) {
		CoroutineProcessor.Start(OpSetup(loginBonus, reward, imageToday));
	}

	IEnumerator OpSetup (ApiData.LoginBonusData loginBonus, MasterData.MstLoginBonusSpeciaReward reward, Image imageToday) {
		_loginBonus = loginBonus;
		_reward = reward;

		// Example: with loginBonus.days at 3, the rewards for days 1 and 2 show as acquired. Day 3
		// is IsTargetDay and gets the today marker, and day 4 is IsNextDay.
		_imageAcquired.gameObject.SetActive(reward.days < loginBonus.days);
		if (IsTargetDay) {
			SetImageToday(imageToday);
		}
		// 枚数
		_textCount.text = "x" + reward.obj_value.ToString();

		yield return UIManager.SetIconSprite(_image, reward.obj_kind, reward.obj_id);
	}

	/// <summary>本日を見つけたら画像をセットする</summary>
	public void SetImageToday (Image imageToday) {
		imageToday.transform.SetParent(this.transform, false);
		// Puts the marker directly after the acquired image, so it draws above that image.
		imageToday.transform.SetSiblingIndex(_imageAcquired.transform.GetSiblingIndex() + 1);
	}

	/// <summary>アイテム取得演出を再生する</summary>
	public void PlayGetItemAnimation () {
		_imageAcquired.gameObject.SetActive(true);
		_animatorAcquired.Play("LoginBonusGetItem");
	}
}
//  end of ItemLoginBonus.cs
