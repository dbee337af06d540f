/*
 * Fills one training achievement row with a title, a ×-prefixed target count, a done mark, an icon
 * chosen from the reward kind and id, and a grey tint when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingAchivementData : MonoBehaviour {

	[SerializeField] public Image Done = default(Image);
	[SerializeField] public Image icon = default(Image);
	[SerializeField] public Text title = default(Text);
	[SerializeField] public Text achivementText = default(Text);

	[SerializeField] private Sprite ItemIcon_Coin;
	[SerializeField] private Sprite ItemIcon_Heart;
	[SerializeField] private Sprite ItemIcon_Diamond;
	[SerializeField] private Sprite ItemIcon_Character;
	[SerializeField] private Sprite ItemIcon_Item1;
	[SerializeField] private Sprite ItemIcon_Item2;
	[SerializeField] private Sprite ItemIcon_Item3;
	[SerializeField] private Sprite ItemIcon_Item4;
	[SerializeField] private Sprite ItemIcon_Item5;
	[SerializeField] private Sprite ItemIcon_Item6;


	public RectTransform RectTransform{ get; set; }

	/// <summary>
	/// This must run before RectTransform is read, since nothing else assigns it.
	/// </summary>
	public void Init()
	{
		RectTransform = GetComponent<RectTransform>();
	}

	public void SetData(ApiData.TrainingAchivement data)
	{
		title.text = data.title;
        // An obj_value of 3 shows ×3.
        achivementText.text = "×" + data.obj_value;

		Done.gameObject.SetActive (data.is_achivement);

		SetIcon (data);
		if (data.is_disable) 
		{
			// This tints the Image on this same object, and SetData never sets it back to another
			// colour.
			GetComponent<Image> ().color = Color.grey;
		}
	}

	void SetIcon(ApiData.TrainingAchivement data)
	{
		// obj_kind is cast to ItemIcon. The item kind then picks a sprite by obj_id 1 to 6, and
		// any other kind or id leaves the previous sprite in place.
		switch((ItemIcon)data.obj_kind)
		{
		case ItemIcon.KIND_COIN :	icon.sprite = ItemIcon_Coin;		break;
		case ItemIcon.KIND_HEART :	icon.sprite = ItemIcon_Heart;		break;
		case ItemIcon.KIND_DIAMOND :icon.sprite = ItemIcon_Diamond;		break;
		case ItemIcon.KIND_CHARACTER :icon.sprite = ItemIcon_Character;	break;
		case ItemIcon.KIND_ITEM:
			switch (data.obj_id) 
			{
			case 1 :icon.sprite = ItemIcon_Item1;	break;
			case 2 :icon.sprite = ItemIcon_Item2;	break;
			case 3 :icon.sprite = ItemIcon_Item3;	break;
			case 4 :icon.sprite = ItemIcon_Item4;	break;
			case 5 :icon.sprite = ItemIcon_Item5;	break;
			case 6 :icon.sprite = ItemIcon_Item6;	break;
			}
			break;
		}
	}
}
