/*
 * Shows one stage mission's text with a star icon. The icon uses sprite index 1 when the mission
 * id is among the cleared ids, and index 0 otherwise. Both Setup overloads go through SetupCommon,
 * which also hides the star animation. The popup overload additionally sets isClear from the
 * result's clear_mission_id list.
 */
using System.Collections.Generic;
using System.Linq;
using ApiData;
using MasterData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>クエストミッション一覧アイテム</summary>
public class ItemMission : MonoBehaviour {
	
	[SerializeField] Image _imageIcon;
	[SerializeField] Animator _animIcon;
	[SerializeField] Text _text;
	[SerializeField] Sprite[] _spriteIcons;

	[System.NonSerialized]
	public bool isCleard;
	
	[System.NonSerialized]
	public bool isClear;

	/// <summary>セットアップ（ポップアップで利用）</summary>
	public void Setup (MasterData.MstStageMission mstStageMission, ApiData.PuzzleFinishMission mission) {
		SetupCommon(mstStageMission, mission.cleared_mission_id);
		var query = from x in mission.clear_mission_id 
					where x == mstStageMission.id
					select x;
		this.isClear = query.Count() > 0;
		_imageIcon.sprite = isCleard ? _spriteIcons[1] : _spriteIcons[0];
	}

	/// <summary>セットアップ（演出を見せないようにする）</summary>
	public void Setup (MasterData.MstStageMission mstStageMission, ApiData.StageMission mission) {
		SetupCommon(mstStageMission, mission.clear_missoin_id);
	}
	
	void SetupCommon (MasterData.MstStageMission mstStageMission, List<int> cleared_mission_id) {
		_text.text = mstStageMission.mission_txt;
		if(_animIcon != null) {
			_animIcon.gameObject.SetActive(false);
		}
		var query = from x in cleared_mission_id 
					where x == mstStageMission.id
					select x;
		isCleard = query.Count() > 0;
		_imageIcon.sprite = isCleard ? _spriteIcons[1] : _spriteIcons[0];
	}
	
	/// <summary>星を取得した演出を開始する</summary>
	public void PlayAnimationStar () {
		_imageIcon.gameObject.SetActive(false);
		// Swaps the static icon for the animated one. Unlike SetupCommon, this does not check
		// _animIcon for null.
		_animIcon.gameObject.SetActive(true);
	}
}
