/*
 * Lets the player choose how many of one power-up item to spend on a single character, previews
 * the resulting level and gauge, then sends the use request and plays a result effect. Init reads
 * the item, owned count, character and evolution from the data dictionary, loads the master and
 * user records, and picks either the character-exp or the skill-exp panel by item type. Plus and
 * minus change m_NumItemUse within 1 to m_NumItemUsable and call setParam to redraw the preview.
 * OnClickOK closes the item list and starts ExecUseItem, which sends the request, reloads user
 * characters, chooses an effect state, spawns the result prefab and hides the popup.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemDetail : UIPopup
{
	[SerializeField]
	private Image m_IconItem;

	[SerializeField]
	private Image m_IconChar;

	[SerializeField]
	private Image m_GageSkill;

	/// <summary>
	/// Not serialized; Init takes it from whichever level panel (character or skill) stays active,
	/// as it does m_TextMaxLv and m_NumLvChar.
	/// </summary>
	private Image m_GageExp;

	[SerializeField]
	private Text m_TextNameItem1;

	[SerializeField]
	private Text m_TextInfoItem;

	[SerializeField]
	private Text m_TextNumItemBefore;

	[SerializeField]
	private Text m_TextNumItemAfter;

	[SerializeField]
	private Text m_TextNumItemUse1;

	[SerializeField]
	private Text m_TextExpGet;

	[SerializeField]
	private Text m_TextNumItemUse2;

	[SerializeField]
	private Text m_TextNameItem2;

	[SerializeField]
	private Button m_BtnPlus;

	[SerializeField]
	private Button m_BtnMinus;

	[SerializeField]
	private EffectButton m_BtnOK;

	[SerializeField]
	private EffectButton m_BtnNO;

	[SerializeField]
	private EffectButton m_BtnClose;

	[SerializeField]
	private GameObject m_SetPartsLevelSkill;

	[SerializeField]
	private GameObject m_SetPartsLevelChar;

	private Text m_TextMaxLv;

	private NumberManager m_NumLvChar;

	/// <summary>
	/// Effect state name chosen in ExecUseItem; it stays null if none of the four result conditions
	/// match.
	/// </summary>
	private string m_StateEffect;

	private Sprite[] m_SpriteIconItem;

	/// <summary>
	/// Frame sprites indexed by rarity minus 1; filled only for characters whose type is not 1.
	/// </summary>
	private Sprite[] m_SpriteElement = new Sprite[3];

	private ApiData.UserCharacter m_Uc;

	private MasterData.CharacterMaster m_Cm;

	private MasterData.SkillMaster m_Sm;

	private List<MasterData.ItemMaster> m_ListItemMaster;

	private MasterData.ItemMaster m_ItemMaster;

	private TYPE_ITEM_POWER_UP m_Type;

	private int m_IdItem;

	private int m_NumItemHave;

	private int m_TargetChar;

	private int m_TargetCharEvo;

	private int m_NumItemUse;

	/// <summary>
	/// Upper bound for m_NumItemUse: the fewest items whose total exp reaches the max-level exp, or
	/// the whole owned stack if that is never reached.
	/// </summary>
	private int m_NumItemUsable;

	private MasterData.ExpFrontMaster m_NowLvData;

	private MasterData.ExpFrontMaster m_MaxLvData;

	private MasterData.ExpSkillMaster m_NowSkillData;

	private MasterData.ExpSkillMaster m_MaxSkillData;

	private GameObject m_Obj;

	private ApiData.ResultUseExpItem m_ResUseItem;

	private bool isStatusChanged;

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);
		UIManager.ConnectionWait(true);
		// The key starts as false and is set to true only after ExecUseItem finishes a successful
		// use.
		m_Data["StatusChanged"] = isStatusChanged;
		// Each value goes through ToString and int.Parse, so a missing key throws
		// KeyNotFoundException and a non-numeric value throws FormatException.
		m_IdItem = int.Parse(_Data["id"].ToString());
		m_NumItemHave = int.Parse(_Data["have"].ToString());
		m_TargetChar = int.Parse(_Data["char"].ToString());
		m_TargetCharEvo = int.Parse(_Data["evo"].ToString());
		Debug.Log("***** m_IdItem : " + m_IdItem);
		Debug.Log("***** m_NumItemHave : " + m_NumItemHave);
		Debug.Log("***** m_TargetChar : " + m_TargetChar);
		Debug.Log("***** m_TargetCharEvo : " + m_TargetCharEvo);
		m_Cm = StaticMonoBehaviour<MasterDataManager>.instance.GetCharacterMasterByID(m_TargetChar);
		m_Uc = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(m_TargetChar);
		m_Sm = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillMasterByID(m_Cm.skill_id);
		m_ListItemMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetItemMaster();
		// Linear scan where a later duplicate id overwrites an earlier one; with no match
		// m_ItemMaster stays null and the cast below throws.
		for (int i = 0; i < m_ListItemMaster.Count; i++)
		{
			if (m_IdItem == m_ListItemMaster[i].id)
			{
				m_ItemMaster = m_ListItemMaster[i];
			}
		}
		m_Type = (TYPE_ITEM_POWER_UP)(int)m_ItemMaster.type;
		m_TextNumItemBefore.text = m_NumItemHave.ToString();
		m_TextNameItem1.text = m_ItemMaster.name;
		m_TextNameItem2.text = m_ItemMaster.name + "を";
		m_TextInfoItem.text = m_ItemMaster.description;
		// The icon sheet is indexed by item id minus 1, so item ids are taken to be 1-based and to
		// follow the order LoadAll returns.
		m_SpriteIconItem = Resources.LoadAll<Sprite>("Texture/IconItem");
		m_IconItem.sprite = m_SpriteIconItem[m_ItemMaster.id - 1];
		// Type 1 characters use the front thumbnail, evolved when evo is above 0; all others use
		// the plain character thumbnail.
		if (m_Cm.type == 1)
		{
			StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(m_TargetChar, m_TargetCharEvo > 0, m_IconChar);
		}
		else
		{
			StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(m_TargetChar, m_IconChar);
		}
		// Selection starts at one item, and the cap starts at the full stack before the exp check
		// narrows it.
		m_NumItemUse = 1;
		m_NumItemUsable = m_NumItemHave;
		// UP_EXP raises character exp; every other item type is treated as skill exp.
		if (m_Type == TYPE_ITEM_POWER_UP.UP_EXP)
		{
			m_SetPartsLevelSkill.SetActive(false);
			m_GageExp = m_SetPartsLevelChar.transform.Find("setGage/gage").GetComponent<Image>();
			m_TextMaxLv = m_SetPartsLevelChar.transform.Find("maxLevel/value").GetComponent<Text>();
			m_NumLvChar = m_SetPartsLevelChar.transform.Find("setGage/Level_star/Star/math").GetComponent<NumberManager>();
			m_TextMaxLv.text = m_Cm.max_level.ToString();
			m_MaxLvData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(m_Cm.max_level);
			Debug.Log("now exp : " + m_Uc.exp + " / max exp : " + m_MaxLvData.exp);
			// Example: exp 900, max exp 1000, effect 50, five owned: i=0 gives 950, i=1 gives
			// 1000, which reaches the max, so usable becomes 2.
			for (int i = 0; i < m_NumItemHave; i++)
			{
				int num = m_Uc.exp + (i + 1) * m_ItemMaster.effect_value_1;
				Debug.Log("check exp : " + num);
				if (m_MaxLvData.exp <= num)
				{
					m_NumItemUsable = i + 1;
					break;
				}
			}
			Debug.Log("m_NumItemUsable : " + m_NumItemUsable);
		}
		else
		{
			m_SetPartsLevelChar.SetActive(false);
			m_GageExp = m_SetPartsLevelSkill.transform.Find("setGage/gage").GetComponent<Image>();
			m_TextMaxLv = m_SetPartsLevelSkill.transform.Find("maxLevel/value").GetComponent<Text>();
			m_NumLvChar = m_SetPartsLevelSkill.transform.Find("setGage/Level_star/Star/math").GetComponent<NumberManager>();
			m_TextMaxLv.text = m_Sm.max_level.ToString();
			m_MaxSkillData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByLevel(m_Sm.max_level);
			Debug.Log("now exp : " + m_Uc.skill_exp + " / max exp : " + m_MaxSkillData.exp);
			for (int i = 0; i < m_NumItemHave; i++)
			{
				int num2 = m_Uc.skill_exp + (i + 1) * m_ItemMaster.effect_value_1;
				Debug.Log("check exp : " + num2);
				if (m_MaxSkillData.exp <= num2)
				{
					m_NumItemUsable = i + 1;
					break;
				}
			}
			Debug.Log("m_NumItemUsable : " + m_NumItemUsable);
		}
		// Copies the first three SupportFrame sprites, so that folder needs at least three.
		if (m_Cm.type != 1)
		{
			Sprite[] array = Resources.LoadAll<Sprite>("Texture/SupportFrame");
			for (int i = 0; i < m_SpriteElement.Length; i++)
			{
				Debug.Log(array[i].name);
				m_SpriteElement[i] = array[i];
			}
		}
		// With one item selected, minus starts disabled; plus is enabled only when more than one
		// item can be used.
		m_BtnMinus.interactable = false;
		if (m_NumItemUsable > 1)
		{
			m_BtnPlus.interactable = true;
		}
		else
		{
			m_BtnPlus.interactable = false;
		}
		setParam();
	}

	protected override void OnInitialized()
	{
		// With no data the popup closes at once, releasing the connection wait that Init turned
		// on.
		if (m_Data == null)
		{
			UIManager.ConnectionWait(false);
			m_CallBackOnDone = null;
			Hide();
		}
	}

	public override void Hide()
	{
		// The callback is cleared before base.Hide runs, so this path closes without handing a
		// result to it.
		UIManager.ConnectionWait(false);
		m_CallBackOnDone = null;
		base.Hide();
	}

	public void OnClickPlus()
	{
		Debug.Log("-------------------------------------------------- PopupItemDetail.OnClicAdd()");
		// Plus disables when the new count reaches the cap; with usable 3 and use 2, 3 ≤ 3
		// disables it and use becomes 3.
		if (m_NumItemUsable <= m_NumItemUse + 1)
		{
			m_BtnPlus.interactable = false;
		}
		m_NumItemUse++;
		setParam();
		m_BtnMinus.interactable = true;
	}

	public void OnClickMinus()
	{
		Debug.Log("-------------------------------------------------- PopupItemDetail.OnClickDecrease()");
		// Mirrors plus: going from 2 to 1 disables minus, since 1 ≤ 1.
		if (m_NumItemUse - 1 <= 1)
		{
			m_BtnMinus.interactable = false;
		}
		m_NumItemUse--;
		setParam();
		m_BtnPlus.interactable = true;
	}

	public void OnClickOK()
	{
		Debug.Log("-------------------------------------------------- PopupItemDetail.OnClicOK()");
		// All three buttons are disabled so the request cannot be sent twice or the popup closed
		// while it runs.
		m_BtnOK.enabled = false;
		m_BtnNO.enabled = false;
		m_BtnClose.enabled = false;
		if ((bool)GameObject.Find("UIManager(Clone)/Root/Popup/PopupItemList") && GameObject.Find("UIManager(Clone)/Root/Popup/PopupItemList") != null)
		{
			GameObject.Find("UIManager(Clone)/Root/Popup/PopupItemList").GetComponent<PopupItemList>().Hide();
		}
		UIManager.ConnectionWait(true);
		StartCoroutine(ExecUseItem());
	}

	private IEnumerator ExecUseItem()
	{
		// Sends the use request, then polls IsBusy once per frame until the manager is idle.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestExecUseItem(m_IdItem, m_NumItemUse, m_TargetChar);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		// On a failed packet the coroutine stops and none of the result handling below runs.
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		// The reload waits in one-second steps while busy, gives up if the packet was forced, and
		// otherwise resends until it succeeds.
		HTTPPacket p = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(true);
		while (!p.isSucceeded)
		{
			while (p.isBusy)
			{
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForEndOfFrame();
			if (p.isForced)
			{
				yield break;
			}
			if (!p.isSucceeded)
			{
				p = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(true);
			}
		}
		isStatusChanged = true;
		UIManager.ConnectionWait(false);
		m_ResUseItem = StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem;
		m_Uc = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(m_TargetChar);
		int exp_pre = 0;
		int exp_new = 0;
		int lv = 0;
		int lv_up = 0;
		TypeExp type = TypeExp.SKILL;
		// Priority order: skill hits max, character hits max, skill exp rose, character exp rose.
		// Skill level comes from the reloaded user character; character level comes from the
		// result.
		if (m_ResUseItem.skill_lvmax == 1)
		{
			m_StateEffect = "SkillLvUpMax";
			exp_pre = m_ResUseItem.skill_pre_exp;
			exp_new = m_ResUseItem.skill_exp;
			lv = m_Uc.skill_level;
			lv_up = m_ResUseItem.skill_lvup;
			type = TypeExp.SKILL;
		}
		else if (m_ResUseItem.lvmax == 1)
		{
			m_StateEffect = "CharaLvUpMax";
			exp_pre = m_ResUseItem.pre_exp;
			exp_new = m_ResUseItem.exp;
			lv = m_ResUseItem.lv;
			lv_up = m_ResUseItem.lvup;
			type = TypeExp.FRONT;
		}
		else if (m_ResUseItem.skill_pre_exp < m_ResUseItem.skill_exp)
		{
			m_StateEffect = "SkillLvUp";
			exp_pre = m_ResUseItem.skill_pre_exp;
			exp_new = m_ResUseItem.skill_exp;
			lv = m_Uc.skill_level;
			lv_up = m_ResUseItem.skill_lvup;
			type = TypeExp.SKILL;
		}
		else if (m_ResUseItem.pre_exp < m_ResUseItem.exp)
		{
			m_StateEffect = "CharaLvUp";
			exp_pre = m_ResUseItem.pre_exp;
			exp_new = m_ResUseItem.exp;
			lv = m_ResUseItem.lv;
			lv_up = m_ResUseItem.lvup;
			type = TypeExp.FRONT;
		}
		Debug.Log(m_StateEffect + " : exp_pre = " + exp_pre + " / exp_new = " + exp_new + " / lv = " + lv + " / lv_up = " + lv_up);
		// The result prefab is parented to the Canvas with its position and scale reset so it
		// draws centred at normal size.
		GameObject obj = ResourceManager.LoadPrefab("Prefabs/UI/Gacha/GachaResult");
		obj.transform.SetParent(GameObject.Find("Canvas").transform);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		UIManager.DrawShareMenu(false, true, true);
		// Type 1 characters pass a large avatar to the effect; others fill the image slots here,
		// with the frame chosen by rarity.
		if (m_Cm.type == 1)
		{
			obj.GetComponent<GachaResultEffectManager>().SetParam(m_TargetChar, null, m_StateEffect, 1, StaticMonoBehaviour<CommonAvatarLoader>.instance.LoadByMasterId(m_TargetChar, AvatarType.PLAYER, false, AVATAR_SIZE.LARGE, true), m_SpriteIconItem[m_ItemMaster.id - 1]);
		}
		else
		{
			StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterGcThumbnailById(m_TargetChar, obj.transform.Find("Character/CharacterImg").GetComponent<Image>());
			obj.transform.Find("Character/CharacterImg/SupportFrame").GetComponent<Image>().sprite = m_SpriteElement[m_Cm.rarity - 1];
			obj.transform.Find("Character/Character_white").GetComponent<Image>().sprite = null;
			StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterGcThumbnailById(m_TargetChar, obj.transform.Find("Character/Character_BL").GetComponent<Image>());
			obj.GetComponent<GachaResultEffectManager>().SetParam(m_TargetChar, null, m_StateEffect, 1, null, m_SpriteIconItem[m_ItemMaster.id - 1]);
		}
		// The gauge animates from lv - lv_up to lv; for example lv 12 with lv_up 3 runs from 9 to
		// 12.
		obj.GetComponent<GachaResultEffectManager>().SetParamGage(type, lv - lv_up, lv, exp_pre, exp_new);
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem = null;
		m_Data["StatusChanged"] = isStatusChanged;
		// base.Hide is called directly, skipping this class's Hide, so the callback is kept; the
		// connection wait was already released above.
		base.Hide();
	}

	private void setParam()
	{
		// Both count labels show the same number.
		string text = (m_TextNumItemUse2.text = m_NumItemUse.ToString());
		m_TextNumItemUse1.text = text;
		m_TextNumItemAfter.text = (m_NumItemHave - m_NumItemUse).ToString();
		// Raw exp gain, effect value times count; the max-level branch below may lower it.
		m_TextExpGet.text = (m_ItemMaster.effect_value_1 * m_NumItemUse).ToString();
		if (m_Type == TYPE_ITEM_POWER_UP.UP_EXP)
		{
			// Looks up the level row for the prospective exp and the row after it. Gauge =
			// progress into that level / its span; rows lv5 at 400 and lv6 at 600 with total 500
			// give 100/200 = 0.5.
			MasterData.ExpFrontMaster expFrontMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(m_Uc.exp + m_ItemMaster.effect_value_1 * m_NumItemUse);
			MasterData.ExpFrontMaster expFrontMaster2 = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(expFrontMaster.lv + 1);
			Debug.Log("*** draw newExpData.lv : " + expFrontMaster.lv);
			Debug.Log("*** draw newExpData.exp : " + expFrontMaster.exp);
			if (expFrontMaster2 != null)
			{
				Debug.Log("*** nextExpData.lv : " + expFrontMaster2.lv);
				Debug.Log("*** nextExpData.exp : " + expFrontMaster2.exp);
			}
			m_NumLvChar.Value = expFrontMaster.lv;
			// A character already at max level shows a full gauge and disables OK.
			if (m_Uc.level < m_Cm.max_level)
			{
				if (expFrontMaster.lv < m_Cm.max_level)
				{
					int needExp = expFrontMaster2.exp - expFrontMaster.exp;
					int haveExp = m_Uc.exp + m_ItemMaster.effect_value_1 * m_NumItemUse - expFrontMaster.exp;
					Debug.Log("have : " + haveExp + " / need : " + needExp);
					m_GageExp.fillAmount = (float)haveExp / (float)needExp;
				}
				else
				{
					Debug.Log("max exp : " + m_MaxLvData.exp + " < get exp : " + (m_Uc.exp + m_ItemMaster.effect_value_1 * m_NumItemUse));
					// Overshoot is clamped in the label: max 1000, exp 900, three items of 50
					// gives 1050 > 1000, so 100 is shown.
					if (m_MaxLvData.exp < m_Uc.exp + m_ItemMaster.effect_value_1 * m_NumItemUse)
					{
						Debug.Log("correct!!");
						m_TextExpGet.text = (m_MaxLvData.exp - m_Uc.exp).ToString();
						m_NumLvChar.Value = m_Cm.max_level;
					}
					m_GageExp.fillAmount = 1f;
				}
			}
			else
			{
				m_NumLvChar.Value = m_Cm.max_level;
				m_GageExp.fillAmount = 1f;
				m_BtnOK.enabled = false;
			}
		}
		else
		{
			// Same preview for skill exp; this lookup also takes the skill's max level.
			MasterData.ExpSkillMaster expSkillMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByExpForNow(m_Sm.max_level, m_Uc.skill_exp + m_ItemMaster.effect_value_1 * m_NumItemUse);
			MasterData.ExpSkillMaster expSkillByLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByLevel(expSkillMaster.lv + 1);
			Debug.Log("*** draw newExpSkill.lv : " + expSkillMaster.lv);
			Debug.Log("*** draw newExpSkill.exp : " + expSkillMaster.exp);
			if (expSkillByLevel != null)
			{
				Debug.Log("*** nextExpSkill.lv : " + expSkillByLevel.lv);
				Debug.Log("*** nextExpSkill.exp : " + expSkillByLevel.exp);
			}
			m_NumLvChar.Value = expSkillMaster.lv;
			if (m_Uc.skill_level < m_Sm.max_level)
			{
				if (expSkillMaster.lv < m_Sm.max_level)
				{
					int needExp = expSkillByLevel.exp - expSkillMaster.exp;
					int haveExp = m_Uc.skill_exp + m_ItemMaster.effect_value_1 * m_NumItemUse - expSkillMaster.exp;
					Debug.Log("have : " + haveExp + " / need : " + needExp);
					m_GageExp.fillAmount = (float)haveExp / (float)needExp;
				}
				else
				{
					Debug.Log("max exp : " + m_MaxSkillData.exp + " < get exp : " + (m_Uc.skill_exp + m_ItemMaster.effect_value_1 * m_NumItemUse));
					if (m_MaxSkillData.exp < m_Uc.skill_exp + m_ItemMaster.effect_value_1 * m_NumItemUse)
					{
						Debug.Log("correct!!");
						m_TextExpGet.text = (m_MaxSkillData.exp - m_Uc.skill_exp).ToString();
						m_NumLvChar.Value = m_Sm.max_level;
					}
					m_GageExp.fillAmount = 1f;
				}
			}
			else
			{
				m_NumLvChar.Value = m_Sm.max_level;
				m_GageExp.fillAmount = 1f;
				m_BtnOK.enabled = false;
			}
		}
	}
}
