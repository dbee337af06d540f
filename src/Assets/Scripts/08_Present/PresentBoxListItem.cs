/*
 * Shows one present-box row with a title, a category icon, an item icon and a state that depends
 * on whether the present has been received. Init records the time label's layout position and
 * hides the got and new markers. SetData then fills every widget from a PresentBoxListItemData.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentBoxListItem : EndlessListItem {

	#region publicParam

	#endregion

	#region SerializeField

	[SerializeField]
	private Text txtTitle;
	[SerializeField]
	private Text txtTime;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Image iconSmall;
	[SerializeField]
	private GameObject gotSign;
	[SerializeField]
	private GameObject btnGet;
	[SerializeField]
	private Image bg;
	[SerializeField]
	private GameObject newSign;
	[SerializeField]
	private Sprite bgSprite_NotGet;
	[SerializeField]
	private Sprite bgSprite_Got;
	[SerializeField]
	private Color getColor = new Color( 244f / 255f, 217f / 255f, 242f / 255f ); 
	#endregion

	#region privateParam
	Vector2 txtTime_defaultPos;
	Vector2 txtTime_GotPos = new Vector2( -68f, 65.3f );
	private PresentBoxListItemData pbliData;

	#endregion 


	#region publicMethod
	public override void Init()
	{
		base.Init();

		// Captures the time label's anchored position as laid out in the scene.
		txtTime_defaultPos = txtTime.GetComponent<RectTransform>().anchoredPosition;		

		gotSign.gameObject.SetActive( false );
		newSign.SetActive( false );
	}

	public override void SetData( EndlessListItemData data, int dataIndex )
	{
		base.SetData( data, dataIndex );
		// The cast throws InvalidCastException unless the list passes a PresentBoxListItemData.
		pbliData = (PresentBoxListItemData)data;

		txtTitle.text = pbliData.txtTitle;


		// Both branches set the got sign, the get button, the time text, the background sprite and
		// colour, and the new sign, so nothing from earlier data stays on the row. A received
		// present shows its receive time; an unreceived one shows its time limit.
		if( pbliData.IsGot == true )
		{
			gotSign.gameObject.SetActive( true );
			btnGet.gameObject.SetActive( false );
			txtTime.text = pbliData.txtTimeReceived;

			bg.sprite = bgSprite_Got;
			bg.color = getColor;
			newSign.SetActive( false );
		}
		else
		{
			btnGet.gameObject.SetActive( true );
			gotSign.gameObject.SetActive( false );
			txtTime.text = pbliData.txtTimeLimit;

			bg.sprite = bgSprite_NotGet;
			bg.color = Color.white;
			// The new marker can only appear on an unreceived present.
			newSign.SetActive( pbliData.IsNew);
		}

		icon.sprite = pbliData.CategoryIcon;
		iconSmall.sprite = pbliData.ItemIcon;
	}

	#endregion 


	#region action



	#endregion 


	#region PrivateMethod

	#endregion
}
