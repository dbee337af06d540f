/*
 * Fills a gacha confirmation popup from the m_Data dictionary and records which gacha the player
 * picks. Init first hides the coin, diamond and event-point blocks, then shows each one whose held
 * amount is zero or more, writes its held and required amounts, and disables a run button when its
 * cost is not positive or is more than the player holds. It then fills the appeal badges, step
 * labels and remaining-run text. The button handlers write the chosen gacha id to m_Data["exec"],
 * disable every run button and hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using ApiData;


/// <summary>
/// リセマラ用書き下ろしガチャのモーダレスウインドウ。
/// OnYES()、OnNO() の実行は UpdateController でのモジュール呼出し。
/// </summary>
public class PopupGacha : UIPopup
{
	// 書き下ろしガチャのモーダレスウインドウ。プレハブはUIManagerGachaBase.Init()で読み込んでいる。
	// ※以下" ~ "の部分は　PopupGacha、PopupGacha2　に分かれている

	// タイトル
	[SerializeField]
	private Text m_lblTitle;

	// 通貨状況
	[SerializeField]
	private GameObject m_Coin;			// ゲーム内通貨ブロック
	/// <summary>
	/// Diamond block; it is shown when either have_diamond or have_diamond_bought is zero or more.
	/// </summary>
	[SerializeField]
	private GameObject m_Diamond;		// ダイヤ通貨ブロック
	/// <summary>
	/// Event point block; Init swaps its three icons for the current event's point icon.
	/// </summary>
	[SerializeField]
	private GameObject m_EventPoint;	// イベントポイント通貨ブロック

	// 所持コイン
	[SerializeField]
	private NumberManager m_NumCoinHave;
	// "1回"必要コイン
	[SerializeField]
	private NumberManager m_NumCoinNeedOne;
	// "10回"必要コイン
	[SerializeField]
	private NumberManager m_NumCoinNeedTen;

	//--------------------------------
	// 所持ダイヤ
	//--------------------------------
	[SerializeField]
	private NumberManager m_NumDiamondHave;
	// "1回"必要ダイヤ
	[SerializeField]
	private NumberManager m_NumDiamondNeedOne;
	// "10回"必要ダイヤ
	[SerializeField]
	private NumberManager m_NumDiamondNeedTen;

	// 所持イベントポイント
	[SerializeField]
	private NumberManager m_NumEventPointHave;
	// "1回"必要イベントポイント
	[SerializeField]
	private NumberManager m_NumEventPointNeedOne;
	// "10回"必要イベントポイント
	[SerializeField]
	private NumberManager m_NumEventPointNeedTen;

	//--------------------------------
	// ガチャ実行ボタン
	//--------------------------------
	[SerializeField]
	private EffectButton m_BtnOne;
	/// <summary>
	/// Ten-run counterpart of m_BtnOne for coin or event-point costs; Init disables it when
	/// need_ten is not positive or is more than the held amount.
	/// </summary>
	[SerializeField]
	private EffectButton m_BtnTen;

	/// <summary>
	/// Diamond one-run button, checked against need_one2 and have_diamond.
	/// </summary>
	[SerializeField]
	private EffectButton m_BtnOne2;
	/// <summary>
	/// Diamond ten-run button, checked against need_ten2 and have_diamond.
	/// </summary>
	[SerializeField]
	private EffectButton m_BtnTen2;

	///	ガチャの性能上昇を表す意味アイコン表示
	[SerializeField]
	private Sprite[] iconAppear;		// ね、レア出るでしょ？的なアイコン

	// イベント情報
	private List<ApiData.EventInfo> m_EventInfo;
	
	
	/// <summary>
	/// The currency checks below only ever disable buttons and never enable them, so one failing
	/// check is enough to keep a button off. A negative held value, for example have_coin = -1,
	/// keeps that block hidden and leaves its buttons untouched.
	/// </summary>
	public override void Init( Dictionary<string, object> _Data, Action<object> _CallBackOnDone )
	{
//-------------------------------------------------- ガチャウインドウ共通処理
		base.Init(_Data, _CallBackOnDone);

		// The title is cast directly to string, so a value of any other type throws here.
		m_lblTitle.text = (string)m_Data["title"];

		m_Coin.SetActive(false);
		m_Diamond.SetActive(false);
		m_EventPoint.SetActive(false);

		//--------------------------------
		// 通貨コイン
		//--------------------------------
		if( 0 <= System.Convert.ToInt32(m_Data["have_coin"])){
			m_Coin.SetActive(true);
		
			m_NumCoinHave.Value = System.Convert.ToInt32(m_Data["have_coin"]);

			// A cost of zero or less means this run is not offered with coins: the button is
			// disabled and the cost label keeps its prefab value. Example: with have_coin 300 and
			// need_one 500, the label shows 500 and m_BtnOne is disabled.
			if( 0 < System.Convert.ToInt32(m_Data["need_one"])){
				m_NumCoinNeedOne.Value = System.Convert.ToInt32(m_Data["need_one"]);

				if( System.Convert.ToInt32(m_Data["have_coin"]) < System.Convert.ToInt32(m_Data["need_one"]) ){
					m_BtnOne.enabled = false;
				}
			}else{
				m_BtnOne.enabled = false;
			}

			if( 0 < System.Convert.ToInt32(m_Data["need_ten"])){
				m_NumCoinNeedTen.Value = System.Convert.ToInt32(m_Data["need_ten"]);

				if( System.Convert.ToInt32(m_Data["have_coin"]) < System.Convert.ToInt32(m_Data["need_ten"]) ){
					m_BtnTen.enabled = false;
				}

			}else{
				m_BtnTen.enabled = false;
			}
		}

		//--------------------------------
		// 通貨ダイヤ
		//--------------------------------
		if( 0 <= System.Convert.ToInt32(m_Data["have_diamond"])){
			m_Diamond.SetActive(true);
		
			m_NumDiamondHave.Value = System.Convert.ToInt32(m_Data["have_diamond"]);

			// Diamond costs use the separate need_one2 and need_ten2 keys and the second pair of
			// buttons, so coin and diamond runs are priced independently.
			if( 0 < System.Convert.ToInt32(m_Data["need_one2"])){
				m_NumDiamondNeedOne.Value = System.Convert.ToInt32(m_Data["need_one2"]);

				if( System.Convert.ToInt32(m_Data["have_diamond"]) < System.Convert.ToInt32(m_Data["need_one2"]) ){
					m_BtnOne2.enabled = false;
				}
			}else{
				m_BtnOne2.enabled = false;
			}

			if( 0 < System.Convert.ToInt32(m_Data["need_ten2"])){
				m_NumDiamondNeedTen.Value = System.Convert.ToInt32(m_Data["need_ten2"]);

				if( System.Convert.ToInt32(m_Data["have_diamond"]) < System.Convert.ToInt32(m_Data["need_ten2"]) ){
					m_BtnTen2.enabled = false;
				}

			}else{
				m_BtnTen2.enabled = false;
			}
		}

		//--------------------------------
		// 通貨ダイヤ(購入したダイヤ)
		//--------------------------------
		if( 0 <= System.Convert.ToInt32(m_Data["have_diamond_bought"])){
			// This block runs after the diamond block and writes to the same label, so when
			// have_diamond and have_diamond_bought are both zero or more, the bought amount is the
			// one that stays on screen. It checks need_one against m_BtnOne, the same button the
			// coin block checks, and it has no ten-run part.
			m_Diamond.SetActive(true);
		
			m_NumDiamondHave.Value = System.Convert.ToInt32(m_Data["have_diamond_bought"]);

			if( 0 < System.Convert.ToInt32(m_Data["need_one"])){
				m_NumDiamondNeedOne.Value = System.Convert.ToInt32(m_Data["need_one"]);

				if( System.Convert.ToInt32(m_Data["have_diamond_bought"]) < System.Convert.ToInt32(m_Data["need_one"]) ){
					m_BtnOne.enabled = false;
				}
			}else{
				m_BtnOne.enabled = false;
			}
		}

		//--------------------------------
		// 通貨イベントポイント
		//--------------------------------
		if( 0 <= System.Convert.ToInt32(m_Data["have_event_point"])){
			m_EventPoint.SetActive(true);
			// 通貨アイコンの設定
			m_EventInfo = (List<ApiData.EventInfo>)ApiDataManager.instance.GetApiData(ApiDataEnum.EVENT_INFO);
			
			// The icons are replaced only when event info exists and its first entry has an
			// icon_type above zero; icon_type 3, for example, gives the key "pointIcon3". The
			// children have/Icon, needOne/Icon and needTen/Icon must exist, or Find returns null
			// and GetComponent throws.
			if(m_EventInfo != null && m_EventInfo.Count > 0 && m_EventInfo[0].icon_type > 0){
				ResourceManager.instance.SetupPuzzleBg("pointIcon" + m_EventInfo[0].icon_type ,m_EventPoint.transform.Find("have/Icon").GetComponent<Image>());
				ResourceManager.instance.SetupPuzzleBg("pointIcon" + m_EventInfo[0].icon_type ,m_EventPoint.transform.Find("needOne/Icon").GetComponent<Image>());
				ResourceManager.instance.SetupPuzzleBg("pointIcon" + m_EventInfo[0].icon_type ,m_EventPoint.transform.Find("needTen/Icon").GetComponent<Image>());
			}
			
			m_NumEventPointHave.Value = System.Convert.ToInt32(m_Data["have_event_point"]);
			
			// Event points share need_one, need_ten, m_BtnOne and m_BtnTen with the coin block. If
			// both blocks are shown, a button stays enabled only when both held amounts cover its
			// cost.
			if( 0 < System.Convert.ToInt32(m_Data["need_one"])){
				m_NumEventPointNeedOne.Value = System.Convert.ToInt32(m_Data["need_one"]);
				
				if( System.Convert.ToInt32(m_Data["have_event_point"]) < System.Convert.ToInt32(m_Data["need_one"]) ){
					m_BtnOne.enabled = false;
				}
			}else{
				m_BtnOne.enabled = false;
			}
			
			if( 0 < System.Convert.ToInt32(m_Data["need_ten"])){
				m_NumEventPointNeedTen.Value = System.Convert.ToInt32(m_Data["need_ten"]);
				
				if( System.Convert.ToInt32(m_Data["have_event_point"]) < System.Convert.ToInt32(m_Data["need_ten"]) ){
					m_BtnTen.enabled = false;
				}
				
			}else{
				m_BtnTen.enabled = false;
			}
		}

		//--------------------------------
		// 残り回数
		//--------------------------------
		if( 0 < System.Convert.ToInt32(m_Data["limit"]) &&
		    base.gameObject.transform.Find("Background/Buttons/remain") != null &&
		    base.gameObject.transform.Find("Background/Buttons/remain")
		){
			// This text appears only when limit is above zero and the "remain" text object exists;
			// num_do 3, for example, gives "実行可能回数:あと3回".
			base.gameObject.transform.Find("Background/Buttons/remain").GetComponent<Text>().text = "実行可能回数:あと" + System.Convert.ToInt32(m_Data["num_do"]).ToString() + "回";
		}

		//--------------------------------
		// 性能アピール
		//--------------------------------
		// コイン 1回
		if(0 < System.Convert.ToInt32(m_Data["one_appeal"])){
			// Appeal values are 1-based indexes into iconAppear: one_appeal 2 selects
			// iconAppear[1]. A value of 0 or less leaves the badge untouched.
			base.gameObject.transform.Find("discount1").gameObject.SetActive(true);
			base.gameObject.transform.Find("discount1").GetComponent<Image>().sprite = iconAppear[ System.Convert.ToInt32(m_Data["one_appeal"]) - 1];
		}
		// コイン 10回
		if(0 < System.Convert.ToInt32(m_Data["ten_appeal"])){
			base.gameObject.transform.Find("discount11").gameObject.SetActive(true);
			base.gameObject.transform.Find("discount11").GetComponent<Image>().sprite = iconAppear[ System.Convert.ToInt32(m_Data["ten_appeal"]) - 1];
		}

		// ダイヤ 1回(例:ダッシュガチャとか)
		if(0 < System.Convert.ToInt32(m_Data["one2_appeal"])){
			// Only an object named "PopupGacha2" uses the separate diamond badges discount2_1 and
			// discount2_11. On any other object the diamond appeal reuses the coin badge, and
			// because it runs later it replaces the coin badge's sprite.
			if(this.gameObject.name != "PopupGacha2"){
				base.gameObject.transform.Find("discount1").gameObject.SetActive(true);
				base.gameObject.transform.Find("discount1").GetComponent<Image>().sprite = iconAppear[ System.Convert.ToInt32(m_Data["one2_appeal"]) - 1];
			}else{
				base.gameObject.transform.Find("discount2_1").gameObject.SetActive(true);
				base.gameObject.transform.Find("discount2_1").GetComponent<Image>().sprite = iconAppear[ System.Convert.ToInt32(m_Data["one2_appeal"]) - 1];
			}
		}
		// ダイヤ 10回(例:ダッシュガチャとか)
		if(0 < System.Convert.ToInt32(m_Data["ten2_appeal"])){
			if(this.gameObject.name != "PopupGacha2"){
				base.gameObject.transform.Find("discount11").gameObject.SetActive(true);
				base.gameObject.transform.Find("discount11").GetComponent<Image>().sprite = iconAppear[ System.Convert.ToInt32(m_Data["ten2_appeal"]) - 1];
			}else{
				base.gameObject.transform.Find("discount2_11").gameObject.SetActive(true);
				base.gameObject.transform.Find("discount2_11").GetComponent<Image>().sprite = iconAppear[ System.Convert.ToInt32(m_Data["ten2_appeal"]) - 1];
			}
		}

		//--------------------------------
		// ステップガチャ
		//--------------------------------
		// コイン 1回
		if(0 < System.Convert.ToInt32(m_Data["num_one_step"])){
			// A step number labels its button, for example num_one_step 2 shows "step2!". The
			// one-run badge is under btnNO and the ten-run badge is under btnYES.
			base.gameObject.transform.Find("Background/Buttons/Confirm/btnNO/step").gameObject.SetActive(true);
			base.gameObject.transform.Find("Background/Buttons/Confirm/btnNO/step/num_step").GetComponent<Text>().text = "step" + System.Convert.ToInt32(m_Data["num_one_step"]) + "!" ;
		}
		// コイン 10回
		if(0 < System.Convert.ToInt32(m_Data["num_ten_step"])){
			base.gameObject.transform.Find("Background/Buttons/Confirm/btnYES/step").gameObject.SetActive(true);
			base.gameObject.transform.Find("Background/Buttons/Confirm/btnYES/step/num_step").GetComponent<Text>().text = "step" + System.Convert.ToInt32(m_Data["num_ten_step"]) + "!" ;
		}

		// ダイヤ 1回(例:ダッシュガチャとか)
		if(0 < System.Convert.ToInt32(m_Data["num_one2_step"])){
			// This uses the same name test as the appeal badges: outside "PopupGacha2", the
			// diamond step writes into the Confirm buttons' badges and overwrites any coin step
			// set just above.
			if(this.gameObject.name != "PopupGacha2"){
				base.gameObject.transform.Find("Background/Buttons/Confirm/btnNO/step").gameObject.SetActive(true);
				base.gameObject.transform.Find("Background/Buttons/Confirm/btnNO/step/num_step").GetComponent<Text>().text = "step" + System.Convert.ToInt32(m_Data["num_one2_step"]) + "!" ;
			}else{
				base.gameObject.transform.Find("Background/Buttons/Confirm2/btnNO/step").gameObject.SetActive(true);
				base.gameObject.transform.Find("Background/Buttons/Confirm2/btnNO/step/num_step").GetComponent<Text>().text = "step" + System.Convert.ToInt32(m_Data["num_one2_step"]) + "!" ;
			}
		}
		// ダイヤ 10回(例:ダッシュガチャとか)
		if(0 < System.Convert.ToInt32(m_Data["num_ten2_step"])){
			if(this.gameObject.name != "PopupGacha2"){
				base.gameObject.transform.Find("Background/Buttons/Confirm/btnYES/step").gameObject.SetActive(true);
				base.gameObject.transform.Find("Background/Buttons/Confirm/btnYES/step/num_step").GetComponent<Text>().text = "step" + System.Convert.ToInt32(m_Data["num_ten2_step"]) + "!" ;
			}else{
				base.gameObject.transform.Find("Background/Buttons/Confirm2/btnYES/step").gameObject.SetActive(true);
				base.gameObject.transform.Find("Background/Buttons/Confirm2/btnYES/step/num_step").GetComponent<Text>().text = "step" + System.Convert.ToInt32(m_Data["num_ten2_step"]) + "!" ;
			}
		}
	}

	/// <summary>
	/// Hides the popup at once when no data was supplied.
	/// </summary>
	protected override void OnInitialized()
	{
		if ( m_Data == null)
		{
			Hide();
			return;
		}

	}

	/// <summary>
	/// Closes the popup without writing "exec".
	/// </summary>
	public void OnOK()
	{
		Hide();
	}

	// [OK]ボタン
	public void OnYES()
	{
		// Prefers the coin or event ten-run id and falls back to the diamond id when it is -1 or
		// lower. Example: with id_ten -1 and id_ten2 12, exec becomes 12.
		if(-1 < System.Convert.ToInt32(m_Data["id_ten"]) ){
			m_Data["exec"] = System.Convert.ToInt32(m_Data["id_ten"]);
		}else{
			m_Data["exec"] = System.Convert.ToInt32(m_Data["id_ten2"]);
		}

		BtnOff();
		Hide();
	}
	// [NO]ボタン
	public void OnNO()
	{
		// The one-run button makes the same choice: id_one 5 gives exec 5 whatever id_one2 holds.
		if(-1 < System.Convert.ToInt32(m_Data["id_one"]) ){
			m_Data["exec"] = System.Convert.ToInt32(m_Data["id_one"]);
		}else{
			m_Data["exec"] = System.Convert.ToInt32(m_Data["id_one2"]);
		}

		BtnOff();
		Hide();
	}
	// [OK]ボタン ダイヤ　※ここはOnYES()やOnNO()を増やすより追加してしまったほうが目になる
	public void OnYES2()
	{
		// Diamond-only handler that writes id_ten2 with no fallback, even when it is negative.
		m_Data["exec"] = System.Convert.ToInt32(m_Data["id_ten2"]);

		BtnOff();
		Hide();
	}
	// [NO]ボタン　ダイヤ　※ここはOnYES()やOnNO()を増やすより追加してしまったほうが目になる
	public void OnNO2()
	{
		m_Data["exec"] = System.Convert.ToInt32(m_Data["id_one2"]);

		BtnOff();
		Hide();
	}

	/// <summary>
	/// Disables all four run buttons, skipping any that are not assigned in this prefab, so no
	/// further run can be chosen while the popup closes.
	/// </summary>
	private void BtnOff()
	{
		if(m_BtnOne != null ){
			m_BtnOne.enabled = false;
		}
		if(m_BtnTen != null ){
			m_BtnTen.enabled = false;
		}
		if(m_BtnOne2 != null ){
			m_BtnOne2.enabled = false;
		}
		if(m_BtnTen2 != null ){
			m_BtnTen2.enabled = false;
		}
	}

	// [ダイヤ不足]を押した際
	public void OnBuyDiamond()
	{
		Debug.Log("-------------------------------------------------- PopupGacha.OnBuyDiamond()");

		// Opens the diamond purchase menu before hiding this popup.
		UIManager.OpenMenuBuyDiamond();
		Hide();
	}

	// [ゲーム内通貨不足]を押した際
	public void OnBuyCoin()
	{
		Debug.LogError("-------------------------------------------------- PopupGacha.OnBuyCoin()");

	}

}
