/*
 * Shows one received reward. Init reads obj_kind, obj_id and obj_value from the data, writes the
 * item name followed by "をGET！", writes the count as "x n", and sets _image through
 * UIManager.SetIconSprite from the kind and id. OnClick_OK hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Object = UnityEngine.Object;

public class PopupGachaGift : UIPopup
{
	[SerializeField]
	private Image _image;
	[SerializeField]
	private Text txtCount;
	[SerializeField]
	private Text txtGetItem;

	[Header("旧")]
    [SerializeField]
    private Image icon;
	/// <summary>
	/// プレゼントを獲得した際にかけるアイテムの画像
	/// </summary>
	[SerializeField]
	private Image iconItem;
	[SerializeField]
	private Image iconChar;
	/// <summary>
	/// プレゼントを獲得した際にかけるアイテムの画像一覧
	/// </summary>
	[SerializeField]
	private Sprite[] ItemIcons;
	/// <summary>
	/// プレゼントを獲得した際にかけるコインアイテムの画像
	/// </summary>
	public Sprite ItemIcon_Coin;
	/// <summary>
	/// プレゼントを獲得した際にかけるspのアイテムの画像
	/// </summary>
	public Sprite ItemIcon_Heart;
	/// <summary>
	/// プレゼントを獲得した際にかけるダイヤアイテムの画像
	/// </summary>
	public Sprite ItemIcon_Diamond;
	/// <summary>
	/// プレゼントを獲得した際にかけるキャラアイテムの画像
	/// </summary>
	public Sprite ItemIcon_Character;

	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		// 1 and KIND_HEART are passed as the defaults for obj_id and obj_kind; obj_value defaults
		// to 0, so the count can read "x 0".
		int id = Helper.GetFromDic<int>(_Data, "obj_id", 1);
		ItemIcon kind = Helper.GetFromDic<ItemIcon>(_Data, "obj_kind", ItemIcon.KIND_HEART);

		txtGetItem.text = PresentBoxList.ItemIconToName(kind, id) + "をGET！";
		txtCount.text = "x " + Helper.GetFromDic<int>(_Data, "obj_value", 0);

		UIManager.SetIconSprite(_image, (int)kind, id);
	}
	
	public void OnClick_OK() { Hide(); }
}
