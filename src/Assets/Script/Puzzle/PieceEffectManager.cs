/*
 * Spawns one-shot puzzle effects. World effects are instantiated under this transform at a local
 * position, and UI effects under UIEffectContainer. Every one is scheduled for DestroyImmediate
 * after a random delay through the shared AutoTimer. The chest effect pairs a world effect with a
 * UI icon placed over it on the canvas, and it picks the visible children by chest type and item
 * kind. At Start, if the first event reward is points and its icon type is positive, the
 * event-point image inside the chest item prefab gets that event's icon.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(CurveParticleManager))]
public class PieceEffectManager : MonoBehaviour {

	[SerializeField] private GameObject SpriteEffectPrefab;
	[SerializeField] private GameObject AreaEffectPrefab;
	[SerializeField]	private GameObject AreaMixEffectPrefab;
	[SerializeField] private GameObject ColorEffectPrefab;
	[SerializeField]	private GameObject BombCreateEffectPrefab;
	[SerializeField] private Transform m_Dest;
	[SerializeField] private GameObject ChestOpenEffect;
	[SerializeField] private GameObject ChestItemEffectPrefab;




	[SerializeField] private RectTransform UIEffectContainer;//プレイヤーのアイコンのUIを配置する場所を指定します

	[SerializeField] private Camera UICamera;
	[SerializeField] private Camera GameCamera;

	private CurveParticleManager m_CurveMng;

	void Start() {
		m_CurveMng = GetComponent<CurveParticleManager>();

		var list = StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO)as System.Collections.Generic.List<ApiData.EventInfo>;
		if(list != null && list.Count > 0 && list[0].reward_category == ApiData.EVENT_REWARD_CATEGORY.POINT && list[0].icon_type > 0) {
			// The child is named by the item kind plus 100, the same naming the chest icon switch
			// uses below.
			var image = ChestItemEffectPrefab.transform.Find("effect/Image/"+((int)ItemIcon.KIND_EVENT_POINT + 100)).GetComponent<Image>();
			// Later instantiations of the chest item prefab copy this change.
			StaticMonoBehaviour<ResourceManager>.instance.SetupPuzzleBg("pointIcon"+list[0].icon_type,image);			
				
		}

	}

	public void PlaySpriteEffect(Vector3 position, int pieceIndex) {
		var effect = Instantiate(SpriteEffectPrefab);
		effect.transform.SetParent(transform);

		effect.transform.localPosition = position;

		var spriteEffect = effect.GetComponentInChildren<PieceSpriteEffect>();

		spriteEffect.Play (pieceIndex);

		// Each lifetime is drawn from the given range, so effects spawned together do not all
		// vanish in the same frame.
		DestroyEffectObject(effect, 1.0f, 1.5f);
	}

	public void PlayAreaBombEffect(Vector3 position, bool isMix = false) {
		var prefab = isMix ? AreaMixEffectPrefab : AreaEffectPrefab;
		var effect = Instantiate(prefab);
		effect.transform.SetParent(transform);

		effect.transform.localPosition = position;

		DestroyEffectObject(effect, 1.2f, 1.5f);
	}

	public void PlayColorEffect(Vector3 position) {
		var effect = Instantiate(ColorEffectPrefab);
		effect.transform.SetParent(transform);

		effect.transform.localPosition = position;

		DestroyEffectObject(effect, 0.8f, 1.1f);
	}

	public void PlayBombCreateEffect(Vector3 position) {
		var effect = Instantiate(BombCreateEffectPrefab);
		effect.transform.SetParent(transform);

		effect.transform.localPosition = position;

		DestroyEffectObject(effect, 0.6f, 1.0f);
	}

	public void PlayerChestOpenEffect(Vector3 localPosition,int type,int obj_kind) {//obj_kindは、ItemIcon.KIND_COINなどの種類を受け取って切り替えていきます

		var effect = Instantiate(ChestOpenEffect);//エフェクトの親レイヤーみたいなものをインスタンシエイトします
		effect.transform.SetParent(transform);
		effect.transform.localPosition = localPosition;
		
		// Types 1 to 3 each show exactly one of the three chest variants; any other type leaves
		// the children as the prefab has them.
		switch(type) {//ステージで開けたら何がもらえるか？ということを指定し、
		
			case 1://タイプによって対応するエフェクトを出現させます
			Helper.FindChild(effect,"101_1").gameObject.SetActive(true);
			Helper.FindChild(effect,"101_2").gameObject.SetActive(false);
			Helper.FindChild(effect,"101_3").gameObject.SetActive(false);
			break;
			case 2:
			Helper.FindChild(effect,"101_2").gameObject.SetActive(true);
			Helper.FindChild(effect,"101_1").gameObject.SetActive(false);
			Helper.FindChild(effect,"101_3").gameObject.SetActive(false);
			break;
			case 3:
			Helper.FindChild(effect,"101_3").gameObject.SetActive(true);
			Helper.FindChild(effect,"101_1").gameObject.SetActive(false);	
			Helper.FindChild(effect,"101_2").gameObject.SetActive(false);
			break;
		}


		//アイコンのインスタンシエイト
		var UIEffect = Instantiate(ChestItemEffectPrefab);				
		UIEffect.transform.SetParent(UIEffectContainer);
		// Reparenting under the UI container can change the local scale, so the scale is reset to
		// one.
		UIEffect.transform.localScale = Vector3.one;//スケールを元に戻し

		//エフェクトのオブジェクトが出現している座標にアイコンを移動しています
		UIEffect.transform.position = Helper.WorldPositionToUGUIPosition(GameCamera,
		                                                                 UIEffectContainer.parent.GetComponent<Canvas>(),
		                                                                 effect.transform.position);
		


		// Only the child for the given kind is activated; a kind not listed here shows no icon.
		switch((ItemIcon)obj_kind) {
			//アイテムの種類によって出現させる子オブジェクトを指定していきます
		case ItemIcon.KIND_COIN:
			Helper.FindChild(UIEffect,((int)ItemIcon.KIND_COIN + 100).ToString()).SetActive(true);
			break;
		case ItemIcon.KIND_DIAMOND:
			Helper.FindChild (UIEffect, ((int)ItemIcon.KIND_DIAMOND + 100).ToString ()).SetActive (true);
			break;
		case ItemIcon.KIND_HEART:
			Helper.FindChild (UIEffect, ((int)ItemIcon.KIND_HEART + 100).ToString ()).SetActive (true);
			break;
		case ItemIcon.KIND_EVENT_POINT:
			Helper.FindChild (UIEffect, ((int)ItemIcon.KIND_EVENT_POINT + 100).ToString ()).SetActive (true);
			break;
		case ItemIcon.KIND_CHARACTER:
			Helper.FindChild (UIEffect, ((int)ItemIcon.KIND_CHARACTER + 100).ToString ()).SetActive (true);
			break;
		}

		UIEffect.SetActive(true);//出現させます

		// On average the icon outlives the chest effect a little: 1.1 to 1.3 s against 1.0 to 1.2
		// s.
		DestroyEffectObject(effect,1f,1.2f);//エフェクト削除
			DestroyEffectObject(UIEffect,1.1f,1.3f);//アイコン削除
	}

	public void PlayTargetScoreDownEffect(int enemyCount, string num) {
		// The prefab is loaded from Resources on each call.
		var prefab = Resources.Load<GameObject>("Effects/TargetScoreDown");
		var effects = new List<GameObject>();

		// One, two or three copies are laid out at fixed anchored positions according to the enemy
		// count; any other count creates nothing, and the text loop does no work.
		switch(enemyCount) {
		case 1:
			effects.Add(CreateUIEffectEffectObj(prefab, new Vector2(-100f, 350f), 6f, 7f));
			break;
		case 2:
			effects.Add(CreateUIEffectEffectObj(prefab, new Vector2(-100f, 350f), 6f, 7f));
			effects.Add(CreateUIEffectEffectObj(prefab, new Vector2(-208f, 350f), 6f, 7f));
			break;
		case 3:
			effects.Add(CreateUIEffectEffectObj(prefab, new Vector2(-100f, 350f), 6f, 7f));
			effects.Add(CreateUIEffectEffectObj(prefab, new Vector2(-154f, 382f), 6f, 7f));
			effects.Add(CreateUIEffectEffectObj(prefab, new Vector2(-208f, 350f), 6f, 7f));
			break;
		}

		foreach(var effect in effects) {
			Helper.FindChild<Text>(effect, "Text").text = num;
		}
	}

	private void DestroyEffectObject(GameObject effect, float minLiveTime, float maxLiveTime) {
		var delay = Random.Range(minLiveTime, maxLiveTime);
		StaticMonoBehaviour<AutoTimer>.instance.AddDelay(delay, () => {
			if (effect != null) {
				// The null check covers effects destroyed elsewhere before the delay ends, since a
				// destroyed Unity object compares equal to null.
				DestroyImmediate(effect, true);
			}
		});
	}

	private GameObject CreateUIEffectEffectObj(GameObject _prefab, Vector2 pos, float minLiveTime, float maxLiveTime) {
		var effect = Instantiate(_prefab);
		effect.transform.SetParent(UIEffectContainer);
		effect.transform.localScale = Vector3.one;
		effect.GetComponent<RectTransform>().anchoredPosition = pos;

		DestroyEffectObject(effect, minLiveTime, maxLiveTime);
		return effect;
	}

}
