/*
 * A UI slot that shows one character's avatar and element icon, or clears back to a blank icon.
 * Visible looks the character up by id in the user and master data, loads a small player avatar,
 * and parents it under this object at a fixed scale and offset. It then shows the element icon and
 * hides the blank icon. Disable destroys that avatar and restores the blank state. ID and IsBlank
 * record what the slot holds; Awake starts them at -1 and true, and IsSameCharacterID compares
 * against ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    [SerializeField]
    private Image blankIcon;
    [SerializeField]
	private Text bonusValue;
	[SerializeField]
	private Image masuElement;
	[SerializeField]
	private Image bonusIcon;

	public int ID {get; set;}

	// キャラUIを表示していないかどうか
	public bool IsBlank {get; private set;}

	// アバター
	private GameObject avatar;

	private Vector3 fixScale = new Vector3(0.8f, 0.8f, 0);
	private Vector3 fixPosition = new Vector3(0f, -70f, 0); // 追加キャラのとき

	void Awake()
	{
		// -1 marks an empty slot, and Disable sets it back to -1.
		ID = -1;
		IsBlank = true;
	}

	public Character Visible(int id, Sprite elementIcon)
	{
		IsBlank = false;
		ID = id;
		// friendly_character_id でなく character.id であることに注意
		var userChara = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(id);
		var master = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(id);
		// The avatar is loaded by the user record's master_id, not by the id passed in, with
		// evolve == 1 passed as a flag.
		avatar = StaticMonoBehaviour<CommonAvatarLoader>.instance.LoadByMasterId(userChara.master_id, AvatarType.PLAYER, userChara.evolve == 1, AVATAR_SIZE.SMALL, true);
		avatar.transform.SetParent(this.transform);
		avatar.transform.localScale    = fixScale;
		avatar.transform.localPosition = fixPosition;
		masuElement.enabled = true;
		masuElement.sprite = elementIcon;

		var eventInfo = GetEventInfo();
		bonusIcon.gameObject.SetActive(false);

		// This moves the avatar to first among its siblings, so it is drawn behind every sibling
		// that comes after it.
		avatar.transform.SetAsFirstSibling();	// 背景となる画像の後にくるようにする
		blankIcon.enabled = false;

		return this;
	}

	public void Disable()
	{
		// If the slot was never filled, this returns without touching the icons, text or ID.
		if(avatar == null) return;		// もともとブランクならDestroyできない
		Destroy(avatar);
		blankIcon.enabled = true;
		masuElement.enabled = false;
		bonusIcon.gameObject.SetActive(false);
		bonusValue.text = string.Empty;
		ID = -1;
		IsBlank = true;
	}

	// 比較するorignalIDはユーザデータのID(character.id)を指定すること
	public bool IsSameCharacterID(int id) {return id == ID;}

	// 右上のバッジに出すボーナスを決定する管理を行う
	// 発動するタイプごとにイベントがあれば、こちらでイベントを設定
	// 条件によっては行わないようにすることも可能
	private ApiData.EventInfo GetEventInfo()
	{
		// This returns the first event entry, or null when the list is missing or empty.
		List<ApiData.EventInfo> eventInfoList = (List<ApiData.EventInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO);

		if(eventInfoList != null && eventInfoList.Count > 0)
		{
			return eventInfoList[0];
		}

		return null;
	}

}
