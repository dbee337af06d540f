/*
 * Shows a mission reward popup with the mission text, reward name, icon and count. Show and
 * ShowNextPopupMissionClear chain one popup per entry of a shared reward list, removing the head
 * each time one closes. onClose runs once the list is empty. Character rewards take a separate
 * path: they use a thumbnail and the character's name instead of a sprite and item name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupMissionClear : UIPopup
{
	[SerializeField]
	Text txtMission;
	[SerializeField]
	Image icon;
    [SerializeField]
    Image m_Icon_char;
	[SerializeField]
	Text txtCount;
	[SerializeField]
	Text txtComment;
	[SerializeField]
	Text txtTitle;

	public Sprite ItemIcon_Coin;
	public Sprite ItemIcon_Heart;

	public Sprite ItemIcon_Diamond;
	public Sprite ItemIcon_Character;

    [SerializeField]
	Sprite[] ItemIcons;

    MasterData.MasterCharcter m_Cm;



    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

		// The title label changes only when the "title" entry is exactly "Training". The boolean
		// "titleType" then picks between two fixed texts; a missing or false value picks the
		// second.
		if( m_Data.ContainsKey("title")
            && (string)_Data["title"] == "Training" )
		{
			if( m_Data.ContainsKey("titleType")
				&& (bool)_Data["titleType"] )
			{
				txtTitle.text = "師匠からの差し入れ";
			}
			else
            {
				txtTitle.text = "弟子からのお礼";
			}
        }

		// Missing entries default to a heart icon and object id 1.
		ItemIcon itemIcon = Helper.GetFromDic<ItemIcon>(_Data, "itemIcon", ItemIcon.KIND_HEART);
        int objId = Helper.GetFromDic<int>(_Data, "obj_id", 1);

		txtComment.text = "報酬『" +PresentBoxList.ItemIconToName(itemIcon, objId) + "』GET !";

        Debug.Log("***** itemIcon : " + itemIcon);
           
		// Character rewards load the thumbnail into the separate character image and replace the
		// comment with the master-data character name. The generic icon is left unchanged in that
		// case.
		if (itemIcon != ItemIcon.KIND_CHARACTER)
        {
            icon.sprite = GetSprite(itemIcon, objId);
        }
        else
        {
            m_Cm = MasterDataManager.instance.GetCharaById(objId);
            ResourceManager.instance.SetupCharacterThumbnailById(objId, m_Icon_char);
            txtComment.text = "報酬『" + m_Cm.name + "』GET !";

        }

        txtMission.text = Helper.GetFromDic<string>(_Data, "txtMission", "no text ...").ToString();
        // The count defaults to 0 and is shown with an "x " prefix.
        txtCount.text = "x " + Helper.GetFromDic<int>(_Data,"count",0).ToString();
    }

	public void OnClick_OK()
	{
		Hide();
	}


	Sprite GetSprite(ItemIcon itemIcon, int obj_id)
	{
		switch (itemIcon)
		{
			case ItemIcon.KIND_COIN:
				return ItemIcon_Coin;
			case ItemIcon.KIND_HEART:
				return ItemIcon_Heart;
			case ItemIcon.KIND_DIAMOND:
				return ItemIcon_Diamond;
			case ItemIcon.KIND_CHARACTER:
				return ItemIcon_Character;
            // Item ids are 1-based into ItemIcons. For example, obj_id 3 returns ItemIcons[2]. An
            // id larger than the array returns null, which leaves the icon empty.
            case ItemIcon.KIND_ITEM:
                if (ItemIcons != null && ItemIcons.Length >= obj_id)
                {
                    return ItemIcons[obj_id - 1];
                }
                else
                {
                    return null;
                }
            // Unknown kinds fall back to the coin sprite.
            default:
				return ItemIcon_Coin;
		}
	}

	/// <summary>
	/// Precondition: missionRewards must be non-empty. Only element 0 is shown, and the list is
	/// consumed by the chain. The get-item sound plays once for each popup in the chain.
	/// </summary>
	public static void Show(List<ApiData.MissionReward> missionRewards, MonoBehaviour mono, NoParameterDel onClose)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["txtMission"] = missionRewards[0].mission.text;
		dict["count"] = missionRewards[0].mission.obj_value;
		dict["itemIcon"] = (ItemIcon)missionRewards[0].mission.obj_kind;
        dict["obj_id"] = missionRewards[0].mission.obj_id;
		
        UIManager.ShowPopup("PopupMissionClear", dict, delegate(object data)
        {
            UIManager.OnCoverOnHeader(true);
            mono.StartCoroutine(ShowNextPopupMissionClear(missionRewards, mono, onClose));
        });

        AudioManager.PlayEffect(AudioConstants.SE(SE.SE5_COMMON_GET_ITEM), 1.0f, 128);
    }

    static IEnumerator ShowNextPopupMissionClear(List<ApiData.MissionReward> missionRewards, MonoBehaviour mono, NoParameterDel onClose)
    {
        yield return new WaitForSeconds(0.2f);

		missionRewards.RemoveAt(0);
        if (missionRewards.Count > 0)
        {
            Show(missionRewards, mono, onClose);
        }
        else if (onClose != null)
        {
            onClose.Invoke();
        }
    }

}
