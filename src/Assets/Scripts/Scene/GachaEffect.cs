using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

/// <summary>
/// ガチャ演出
/// </summary>
public class GachaEffect : SceneBase
{
	#region SERIALIZED_FIELD

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private AnimationEventBridge _animationEventBridge;

	[SerializeField]
	private PointerEventBridge _pointerEventBridge;

	[Header("Button")]

	[SerializeField]
	private Button _buttonPlay;

	[SerializeField]
	private ImageSpriteSetting _btn;

	[SerializeField]
	private ImageSpriteSetting _btnBase;

	[SerializeField]
	private ImageSpriteSetting _btnBase2;

	[Header("Cover")]

	[SerializeField]
	private ImageSpriteSetting _lidOpen;

	[Header("Pig")]

	[SerializeField]
	private ImageSpriteSetting _parmTree;

	[SerializeField]
	private ImageSpriteSetting _pigBody;

	[SerializeField]
	private ImageSpriteSetting _pigFace;

	[SerializeField]
	private ImageSpriteSetting _pigLegFront;

	[SerializeField]
	private ImageSpriteSetting _pigLegBack;

	[SerializeField]
	private ImageSpriteSetting _pigNose;

	[SerializeField]
	private ImageSpriteSetting _pigTail;

	[Header("Serif")]

	[SerializeField]
	private Image[] _serifs;

	[Header("Capsule")]

	[SerializeField]
	private ImageSpriteSetting[] _capsules;

	#endregion

	GachaStateMachineBehaviour _stateMachine;

	bool _isSkip;

	int _serifIndex = -1;

	[System.Serializable]
	private class ImageSpriteSetting
	{
		public Image image;
		public Sprite[] sprites;
	}

	private void Awake()
	{
		m_SceneStart = OnStart();
	}

	private IEnumerator OnStart()
	{
		// チュートリアル中か？
		bool isTutorial = StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone ? false : true;

		_animationEventBridge.onAnimationEvent = this.OnAnimationEvent;

		_stateMachine = _animator.GetBehaviour<GachaStateMachineBehaviour>();
		_stateMachine.onComplete = this.OnGachaAnimationComplete;
		
		// 結果リストを取得
		List<GachaResult> listResult = null;
		if (isTutorial)
		{
			// ダミーデータを創造
			GachaResult gachaResult = new GachaResult();
			gachaResult.chara_id           = 0;						// これがないと何故かガチャのときにエラーになる。
			gachaResult.obj_kind           = (int)ItemIcon.KIND_CHARACTER;
			gachaResult.obj_id             = 17;			// サクラちゃん
			gachaResult.obj_value          = 1;
			listResult = new List<GachaResult>() { gachaResult };
			// Stored on the proxy so OnButtonClickPlay reads the same one-item list.
			StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaResult = listResult; 
		}
		else
		{
			listResult = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaResult;
			if (listResult == null || listResult.Count == 0)
			{
				// Returns before the scene is marked READY.
				yield break;
			}
		}

		// レア度を取得
		GachaResult gachaResultMain = null;
		int topRarity = 0;
		List<int> rarities = new List<int>();
		for (int i = 0; i < listResult.Count; ++i)
		{
			GachaResult r = listResult[i];
			// Results that carry only chara_id are treated as characters, so the rarity, design
			// and color lookups take the character path.
			if (r.chara_id > 0 && r.obj_kind == 0)
			{
			    r.obj_kind = (int)ItemIcon.KIND_CHARACTER;
				r.obj_id = r.chara_id;
			}
			int rarity = 0;
			switch ((ItemIcon)r.obj_kind)
			{
			case ItemIcon.KIND_CHARACTER:
			case ItemIcon.KIND_CHARACTER_PIECE:
				rarity = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(r.obj_id).rarity;
				break;
			}
			rarities.Add(rarity);
			// Using <= means ties go to the later result. It also sets gachaResultMain even when
			// every rarity is 0, so a non-empty list always yields one.
			if (topRarity <= rarity)
			{
				topRarity = rarity;
				gachaResultMain = r;
			}
		}
		Debug.Log("<color=green>topRarity:" + topRarity + "obj_kind:"+ gachaResultMain.obj_kind  + "</color>");
		MstGashaEffectDesign design = StaticMonoBehaviour<MasterDataManager>.instance.GetGashaEffectDesign(gachaResultMain.obj_kind, topRarity);
		if (isTutorial)
		{
			// Keeps the identity fields but forces every weight onto index 0, so the tutorial
			// always shows the normal look.
			design = new MstGashaEffectDesign()
			{
				priority          = design.priority,
				obj_kind          = design.obj_kind,
				rarity            = design.rarity,
				btn_normal        = 100,
				btn_rare          = 0,
				cover_normal      = 100,
				cover_rare        = 0,
				pig_normal        = 100,
				pig_rare          = 0,
				serif_normal      = 100,
				serif_rare        = 0,
				serif_srare       = 0
			};
		}
		else
		{
			design = StaticMonoBehaviour<MasterDataManager>.instance.GetGashaEffectDesign(gachaResultMain.obj_kind, topRarity);
		}
		int[] valuesBtn = { design.btn_normal, design.btn_rare };
		int indexBtn = ComputeRandomIndex(valuesBtn);
		// One index drives all three button parts so they match. Each sprites array needs at least
		// two entries.
		_btn.image.sprite = _btn.sprites[indexBtn];
		_btnBase.image.sprite = _btnBase.sprites[indexBtn];
		_btnBase2.image.sprite = _btnBase2.sprites[indexBtn];

		// ふた
		int[] valuesLidOpen = { design.cover_normal, design.cover_rare };
		int indexLidOpen = ComputeRandomIndex(valuesLidOpen);
		_lidOpen.image.sprite = _lidOpen.sprites[indexLidOpen];

		// ブタ
		int[] valuesPig = { design.pig_normal, design.pig_rare };
		int indexPig = ComputeRandomIndex(valuesPig);
		_parmTree.image.sprite    = _parmTree.sprites[indexPig];
		_pigBody.image.sprite     = _pigBody.sprites[indexPig];
		_pigFace.image.sprite     = _pigFace.sprites[indexPig];
		_pigLegFront.image.sprite = _pigLegFront.sprites[indexPig];
		_pigLegBack.image.sprite  = _pigLegBack.sprites[indexPig];
		_pigNose.image.sprite     = _pigNose.sprites[indexPig];
		_pigTail.image.sprite     = _pigTail.sprites[indexPig];

		// セリフ
		int[] valuesSerif = { design.serif_normal, design.serif_rare, design.serif_srare };
		// Also selects the voice in OnAnimationEvent, so it must be set before playback starts.
		// _serifs should hold three entries to match the weights.
		_serifIndex = ComputeRandomIndex(valuesSerif);

		for (int i = 0; i < _serifs.Length; ++i)
		{
			_serifs[i].gameObject.SetActive(i == _serifIndex);
		}

		// カプセル
		for (int i = 0; i < listResult.Count; ++i)
		{
			GachaResult r = listResult[i];
			int rarity = rarities[i];
			MstGashaEffectColor color = StaticMonoBehaviour<MasterDataManager>.instance.GetGashaEffectColor(r.obj_kind, rarity);
			if (isTutorial)
			{
				color = new MstGashaEffectColor()
				{
					obj_kind    = color.obj_kind,
					rarity      = color.rarity,
					normal      = 100,
					silver      = 0,
					gold        = 0,
					rainbow     = 0
				};
			}

			int[] values = { color.normal, color.silver, color.gold, color.rainbow };
			// Stored on the shared result object. Each capsule needs four sprites, and _capsules
			// must be at least as long as the result list.
			r.colorIndex = ComputeRandomIndex(values);

			_capsules[i].image.sprite = _capsules[i].sprites[r.colorIndex];
		}

        _pointerEventBridge.onPointerClick = this.OnPointerClick;

		// Hidden until play is pressed, so a click cannot skip before the animation starts.
		_pointerEventBridge.gameObject.SetActive(false);

		// BGM
		AudioManager.PlayStream(0, AudioConstants.BGM(BGM.GACHA));

		m_State = SCENE_STATE.READY;
	}
		
    /// <summary>
    /// 重みに従ってランダムにインデックスを選ぶ
    /// </summary>
    /// <returns>The random index.</returns>
    /// <param name="values">Values.</param>
	private int ComputeRandomIndex(int[] values)
	{
		int totalValue = 0;
		for (int i = 0; i < values.Length; ++i)
		{
			Debug.Log("<color=green>" + values[i].ToString() + ",</color>");
			totalValue += values[i];
		}
		// Random.Range with int arguments excludes the upper bound, so with weights {70, 30} the
		// draw is 0..99: 0..69 picks index 0 and 70..99 picks index 1.
		int random     = UnityEngine.Random.Range(0, totalValue);
		// Fallback to the last index. When every weight is zero, the draw is 0, no branch matches,
		// and this value is returned.
		int ret        = values.Length - 1;
		for (int i = 0; i < values.Length; ++i)
		{
			if (random < values[i])
			{
				ret = i;
				break;
			}
			random -= values[i];
		}
		Debug.Log("<color=green>" + "ComputeRandomIndex():" + ret + "/" +(values.Length - 1).ToString() +
			"value:" + random + "/" + (totalValue - 1).ToString() + "</color>");
		return ret;
	}

	/// <summary>
	/// プレイボタンのハンドリング
	/// </summary>
	public void OnButtonClickPlay()
	{
		// Disabling the button also tells OnPointerClick that playback has begun.
		_buttonPlay.enabled = false;

		_pointerEventBridge.gameObject.SetActive(true);

		List<GachaResult> listResult = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaResult;

		// Play mode 1 is a single draw and 2 is several.
		_animator.SetInteger(GachaStateMachineBehaviour.AnimParamPlayMode, listResult.Count == 1 ? 1 : 2);

		AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.GACHA_BUTTON));
	}

	#region ANIMATION_EVENT
	public void OnAnimationEvent(int type)
	{
		// After a skip, later animation events must not start voices again.
		if (_isSkip)
		{
			return;
		}

		Debug.Log("OnAnimationEvent:" + type);
		switch (type)
		{
		case 0:
			AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.GACHA_SERIF0));
			break;
		// Plays the voice that matches the serif shown.
		case 1:
			switch (_serifIndex)
			{
			case 0:
				AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.GACHA_SERIF1));
				break;
			case 1:
				AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.GACHA_SERIF2));
				break;
			case 2:
				AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.GACHA_SERIF3));
				break;
			}
			break;
		}
	}
	#endregion

	/// <summary>
	/// ガチャの演出完了
	/// </summary>
	private void OnGachaAnimationComplete()
	{
		Debug.Log("OnGachaAnimationComplete");
		SceneDirector.instance.NextScene(Scenes.GACHA_RESULT);
	}

	/// <summary>
	/// ポインタクリック
	/// </summary>
	/// <param name="eventData">Event data.</param>
	private void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (_buttonPlay.enabled)
		{
			return;
		}
		Debug.Log("OnPointerClick");
		// Hidden first so a second click cannot request the next scene twice.
		_pointerEventBridge.gameObject.SetActive(false);
		_isSkip = true;

		// スキップしたら音声を停止する
		AudioManager.StopAllVoice();
		AudioManager.StopAllEffect();

		OnGachaAnimationComplete();
	}
}
