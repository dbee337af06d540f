/*
 * Shows one gacha result as a capsule, with sprites chosen by the result's color index, and loads
 * the result's icon. Setup must run first. It fills the animator list, which PlayOpen and the skip
 * path index. An uncollected character (exist == 0) also gets a hidden character effect.
 * GachaAnimationEvent either finishes at once or shows that effect and finishes when the effect
 * ends. Completion goes through OpCompleteEffect one frame later and tells the listener whether an
 * effect existed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MasterData;
using Constants;
using DG.Tweening;

/// <summary>ガチャ結果のアイテム</summary>
public class ItemGachaResult : MonoBehaviour {
	
	[SerializeField] Image _image;
	[SerializeField] Image _imageCapsule;
	[SerializeField] Image _imageCapsuleOpen;
	[SerializeField] Sprite[] _spriteCapsules;
	[SerializeField] Sprite[] _spriteCapsuleOpens;
	[SerializeField] GetCharacterEffect _getCharacterPrefab;
	
	[System.NonSerialized] public ApiData.GachaResult gachaResult;
	/// <summary>
	/// Index 0 is this object's own Animator. A second entry is added only when a character effect
	/// is created.
	/// </summary>
	[System.NonSerialized] public List<Animator> animators = new List<Animator>();
	/// <summary>
	/// Receives this item, plus true when a character effect was created and false otherwise.
	/// </summary>
	public UnityEngine.Events.UnityAction<ItemGachaResult, bool> onCompleteEffect;
	
	GetCharacterEffect _effectCharacter;
	RectTransform _transEffects;
	/// <summary>
	/// Once this is true, GachaAnimationEvent ignores animation events, because the skip path has
	/// already requested completion.
	/// </summary>
	bool _skipAnimation = false;

	public void Setup(ApiData.GachaResult data, RectTransform transEffects) {
		CoroutineProcessor.Start(OpSetup(data, transEffects));
	}

	IEnumerator OpSetup (ApiData.GachaResult result, RectTransform transEffects) {
		this.gachaResult = result;
		_transEffects = transEffects;
		
		animators.Add(this.GetComponent<Animator>());

		// colorIndex must be a valid index into both capsule sprite arrays.
		_imageCapsule.sprite = _spriteCapsules[result.colorIndex];
		_imageCapsuleOpen.sprite = _spriteCapsuleOpens[result.colorIndex];

		if (result.exist == 0 && result.obj_kind == (int)ItemIcon.KIND_CHARACTER) {
			// キャラクタのエフェクト作成
			_effectCharacter = Instantiate(_getCharacterPrefab, _transEffects);
			_effectCharacter.gameObject.SetActive(false);
			animators.Add(_effectCharacter.animator);
		}

		yield return UIManager.SetIconSprite(_image, result.obj_kind, result.obj_id);
	}

	public void OnClickIcon() {
		ItemIcon icon = (ItemIcon)gachaResult.obj_kind;
		switch (icon) {
			case ItemIcon.KIND_CHARACTER:	// キャラクター
			case ItemIcon.KIND_CHARACTER_PIECE:	// キャラクター欠片
				Dictionary<string, object> param = new Dictionary<string, object>();
				param["id"] = gachaResult.obj_id;
				UIManager.ShowPopup("PopupCharacterDetail", param);
				break;
			case ItemIcon.KIND_ITEM:	// アイテム
				MasterData.ItemMaster itemMaster = MasterDataManager.instance.GetItemById(gachaResult.obj_id);
				if (itemMaster != null) {
					Dictionary<string, object> param2 = new Dictionary<string, object>();
					param2[PopupItemInfo.ITEM_MASTER_PARAM] = itemMaster;
					UIManager.ShowPopup("PopupItemInfo", param2);
				}
				break;
		}
	}

	public bool PlayOpen (bool isSkip) {
		if (_effectCharacter != null) {
			// Results with a character effect are never skipped, because the effect is started
			// only from the animation event.
			isSkip = false;
		}

        _skipAnimation = isSkip;
		if (_skipAnimation) {
			SkipAnimationInternal();
		} else {
			animators[0].SetInteger(GachaResultStateMachineBehaviour.AnimParamOpen, 1);
		}

		// True means the open was skipped and completion has already been requested.
		return _skipAnimation;
    }

	public bool SkipAnimation () {
		if (_effectCharacter != null) {
			// False means nothing was skipped, either because a character effect exists or because
			// the item was already skipped.
			return false;
		}
		if (_skipAnimation) {
			return false;
		}

		_skipAnimation = true;
		SkipAnimationInternal();
		
		return _skipAnimation;
	}
	
	void SkipAnimationInternal () {
		animators[0].SetInteger(GachaResultStateMachineBehaviour.AnimParamSkip, 1);
		OnCompleteEffect();
	}
    
    public void GachaAnimationEvent(int type) {
        if (_skipAnimation) {
			return;
		}
        Debug.Log("Result GachaAnimationEvent:" + type);
		if (_effectCharacter == null) {
			OnCompleteEffect();
			return;
		}
		
		_effectCharacter.gameObject.SetActive(true);
		// キャラクターマスターID
		_effectCharacter.character_master_id = gachaResult.obj_id;
		// When the effect ends, it calls OnCompleteEffect in place of the direct call above.
		_effectCharacter.CbEnd = OnCompleteEffect;
		StartCoroutine(_effectCharacter.Init());
    }

    void OnCompleteEffect () {
        Debug.Log("OnCompleteEffect");
		StartCoroutine(OpCompleteEffect());
	}

	IEnumerator OpCompleteEffect () {
		// Waits one frame, so the listener runs after the caller that triggered completion has
		// returned.
		yield return null;

		if (_effectCharacter != null) {
			// Clearing CbEnd before hiding stops the effect from reporting completion a second
			// time.
			_effectCharacter.CbEnd = null;
			_effectCharacter.gameObject.SetActive(false);
		}

		if (onCompleteEffect != null) {
			onCompleteEffect(this, (_effectCharacter == null) ? false : true);
		}
	}
}
