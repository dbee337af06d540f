/*
 * Filter popup for rarity, element and character buttons. Init takes three string dictionaries
 * from the data, keyed by button index as a string. The value "0" marks a selected, grayed button
 * and "1" an unselected one. The same dictionary objects are edited in place by the toggle
 * handlers, so the caller's dictionaries see every change. OnOK marks the search as executed,
 * sorted by level descending, only if a toggle was pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupSort : UIPopup
{
	System.Type m_Type;

	[SerializeField]
	private Text	m_TitleLable;	// ソートの説明。
	[SerializeField]
	private GameObject m_Alert;
	[SerializeField]
	private Image[] m_ImgRare      	= null;
	[SerializeField]
	private Image[] m_ImgElement   	= null;
	[SerializeField]
	private Image[] m_ImgCharacter	= null;

	// 選択条件情報
	private Dictionary<string, string> m_FilterRare      = new Dictionary<string, string>();
	private Dictionary<string, string> m_FilterElement   = new Dictionary<string, string>();
	private Dictionary<string, string> m_FilterCharacter = new Dictionary<string, string>();

	// 色情報
	private Color m_ColorWhite = new Color(1F, 1F, 1F, 1F);
	private Color m_ColorGray  = new Color(0.5F, 0.5F, 0.5F, 1F);

	// カード実行フラグ
	private bool m_FlagExec;


	override public void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		//  データがnullになることがあるため、回収
		if(_Data == null){
			// Null data skips thumbnails and filter mapping; only the base setup runs.
			base.Init(_Data, _CallBackOnDone);
			return;
		}

		Setup();
		// The casts keep the caller's dictionary objects, not copies, so later toggles write
		// straight into them.
		m_FilterRare	= (Dictionary<string, string>)_Data["rare"];
		m_FilterElement	= (Dictionary<string, string>)_Data["element"];
		m_FilterCharacter	= (Dictionary<string, string>)_Data["character"];

		MapUserSelectionFilter(m_ImgRare, m_FilterRare);
		MapUserSelectionFilter(m_ImgElement, m_FilterElement);
		MapUserSelectionFilter(m_ImgCharacter, m_FilterCharacter);

		// Exec starts as NO_EXEC, so closing without pressing any filter reports that no search is
		// to run.
		_Data["exec"] = ((int)SortScreen.ExecSearchState.NO_EXEC).ToString();	// 実行は行ってないと決め打ち
		base.Init(_Data, _CallBackOnDone);
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	private void Setup()
	{
		// 画像表示
		StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(1, false, m_ImgCharacter[1]);
		// Character images 1 to 5 get thumbnails for IDs 1 to 5; index 0 is left as is, so the
		// array needs at least six entries.
		StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(2, false, m_ImgCharacter[2]);
		StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(3, false, m_ImgCharacter[3]);
		StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(4, false, m_ImgCharacter[4]);
		StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(5, false, m_ImgCharacter[5]);
	}

	/// <summary>
	/// 画面情報を作成
	/// </summary>
	private void MapUserSelectionFilter(Image[] loopItems, Dictionary<string, string> dic)
	{
		// The selected state is stored as "0" and the unselected state as "1", whatever the names
		// suggest.
		string ON             = "0";
		string OFF            = "1";

		for(int i = 0; i < loopItems.Length; i++) {
		
			// For example, {"2":"0"} grays image 2; images with "1" keep their current color.
			if(dic.ContainsKey(i.ToString())) {
				if (dic[i.ToString()] == ON){
					loopItems[i].color = this.m_ColorGray;
				}
			}else{
				// Any index missing from the data is added as unselected, so after Init every
				// button index has a key.
				dic.Add(i.ToString(), OFF);
			}
		}
	}

	/// <summary>
	/// ユーザーの選択状態を反映
	/// </summary>
	private void SetUserSelectionFilter(Image[] viewItem, Dictionary<string, string> dic, int indexNum)
	{
		// Set on any press, even one that toggles a button back to its starting state.
		this.m_FlagExec = true;

		string ON             = "0";
		string OFF            = "1";

		string key            = indexNum.ToString();
		string value          = string.Empty;
		dic.TryGetValue(key, out value);
		// A missing key is treated as the first press: it is stored as selected and the image
		// grays.
		if(string.IsNullOrEmpty(value)){
			dic.Add(key, ON);
			viewItem[indexNum].color = this.m_ColorGray;
			return;
		}

		// Otherwise the value flips: "0" becomes "1" with white, and "1" becomes "0" with gray.
		if(value == ON) {
			dic[key] = OFF;
			viewItem[indexNum].color = this.m_ColorWhite;
		}else{
			dic[key] = ON;
			viewItem[indexNum].color = this.m_ColorGray;
		}
	}

	/// <summary>
	/// OKボタン押下
	/// </summary>
	public void OnOK()
	{
		// Sort and order are written only together with EXEC, so an unchanged popup leaves them as
		// the caller set them.
		if(this.m_FlagExec == true) {
			m_Data["exec"]      = ((int)SortScreen.ExecSearchState.EXEC).ToString();
			// ソート情報
			m_Data["sort"]      = ((int)SortScreen.Sort.LEVEL).ToString();
			m_Data["order"]     = ((int)SortScreen.Order.DESC).ToString();
		}
		Hide();
	}

	/// <summary>
	/// レアボタン
	/// </summary>
	public void OnRare(int num)
	{
		// The index comes from the button's event setting and is used both as the dictionary key
		// and as the image array index.
		SetUserSelectionFilter(m_ImgRare, m_FilterRare, num);
	}

	/// <summary>
	/// 属性ボタン
	/// </summary>
	public void OnElement(int num)
	{
		SetUserSelectionFilter(m_ImgElement, m_FilterElement, num);
	}

	/// <summary>
	/// キャラボタン
	/// </summary>
	public void OnCharacter(int num)
	{
		SetUserSelectionFilter(m_ImgCharacter, m_FilterCharacter, num);
	}
}
