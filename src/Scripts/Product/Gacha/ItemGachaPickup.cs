/*
 * Fills one pickup card. OpSetup reads the character, and its skill at SkillDefine.SKILL_MAX_LV,
 * from master data, waits for the card image, then sets the name, the maximum stats carried by the
 * pickup entry and the skill texts, and finally waits for the skill icon. Setup starts it on
 * CoroutineProcessor without returning the coroutine, so callers cannot wait for it.
 */
using System.Collections;
using System.Collections.Generic;
using MasterData;
using UnityEngine;
using UnityEngine.UI;

public class ItemGachaPickup : MonoBehaviour {

	[SerializeField] Image _imageCharacter;
	[Header("PanelInfo")]
	[SerializeField] Text _textName;
	[SerializeField] Text _textHp;
	[SerializeField] Text _textAttack;
	[SerializeField] Text _textRecovery;
	[SerializeField] Text _textSkill;
	[SerializeField] Text _textSkillDiscription;
	[SerializeField] Image _imageSkill;
	
	public void Setup (ApiData.GachaList gachaList, ApiData.PickupIdList pickupIdList) {
		CoroutineProcessor.Start(OpSetup(gachaList, pickupIdList));
	}

	public IEnumerator OpSetup (ApiData.GachaList gachaList, ApiData.PickupIdList pickupIdList) {
		MasterData.MasterCharcter mstCharacter = MasterDataManager.instance.GetCharaById(pickupIdList.chara_id);
		MasterData.MasterSkill mstSkill = MasterDataManager.instance.GetSkillById(mstCharacter.skill_id, SkillDefine.SKILL_MAX_LV);
		// The texts are filled only after the card image has loaded.
		yield return ResourceManager.instance.SetupCharacterCardById(mstCharacter.id, _imageCharacter);
		_textName.text = mstCharacter.name;
		_textHp.text = pickupIdList.max_hp.ToString();
		_textAttack.text = pickupIdList.max_attack.ToString();
		_textRecovery.text = pickupIdList.max_recovery.ToString();
		_textSkill.text = mstSkill.name;
		_textSkillDiscription.text = mstSkill.description;
		yield return ResourceManager.instance.SetupSkillIconById(mstSkill.icon, _imageSkill);
	}
}
