/*
 * Shows one of two purchase histories, chosen by the "type" entry in the popup data. Init sets the
 * title, shows the button that switches to the other history, reads a row limit and starts one
 * request coroutine. Each coroutine waits for the data manager, checks the packet result, then
 * builds rows from the proxy's list. Gacha history gets one row per item won, so a single record
 * can fill several rows. Payment history gets one row per record. Both stop at the row limit.
 * OpenHistory closes this popup and schedules the other history to open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupHistory : UIPopup {
	
	[SerializeField] private Text m_TxtTitle;

	// button
	[SerializeField] private GameObject m_BtnHistoryGacha;
	[SerializeField] private GameObject m_BtnHistoryPayment;

	// list
	[SerializeField] private GameObject m_ScrollViewContent;

	// 履歴がないメッセージ
	[SerializeField] private Text _textEmpty				= null;

	/// <summary>
	/// Set from the data before base.Init runs. Decides the title, the switch button and which
	/// request runs.
	/// </summary>
	private TYPE_HISTORY							m_TypeHistory;
	/// <summary>
	/// Largest number of rows built. Comes from global master data and falls back to 30 when that
	/// value is zero or negative.
	/// </summary>
	private int										m_NumDrawLimit;
	
	// gacha history
	private	List<ApiData.GachaHistory>				m_GachaHistory;
	private MasterData.CharacterMaster				m_Cm;
	
	// payment history
	private	List<ApiData.PaymentHistory>			m_PaymentHistory;
	
	public override void Init( System.Collections.Generic.Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone )
	{
		
		// Read before base.Init. The indexer throws if "type" is missing, so every caller must
		// supply it.
		m_TypeHistory = (TYPE_HISTORY)_Data["type"];
		
		if(m_TypeHistory == TYPE_HISTORY.GACHA){
			m_TxtTitle.text = "ガチャ購入履歴";
			m_BtnHistoryPayment.SetActive(true);	
		}else{
			m_TxtTitle.text = "タツノコイン購入履歴";
			m_BtnHistoryGacha.SetActive(true);		
		}
		
		base.Init( _Data, _CallBackOnDone );

		m_NumDrawLimit = StaticMonoBehaviour<MasterDataManager>.instance.GetGlobalData().num_view_history;
		if( m_NumDrawLimit <= 0 ){
			m_NumDrawLimit = 30;
		}
		Debug.Log("***** m_NumDrawLimit : " + m_NumDrawLimit );

		Debug.Log("***** m_TypeHistory : " + m_TypeHistory );
		if(m_TypeHistory == TYPE_HISTORY.GACHA){
			StartCoroutine( RequestListHistoryGacha() );
		}else{
			StartCoroutine( RequestListHistoryPayment() );
		}
	}
	
	private IEnumerator RequestListHistoryGacha()
	{		
		UIManager.ConnectionWait(true);		

		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListHistoryGacha();
		
		while(StaticMonoBehaviour<UserDataManager>.instance.IsBusy == true){
			yield return new WaitForSeconds(1);
		}
		yield return new WaitForEndOfFrame();

		if(HTTP.PacketSuccession(packetNumber) == false){
			Hide();
			yield break;
		}
		
		createListHistoryGacha();
	}
	

	/// <summary>
	/// Rows are counted across all records. For example, with a limit of 30 and records holding 10
	/// items each, three records fill 30 rows and the inner break followed by the outer check stops
	/// the loop before a fourth record is read.
	/// </summary>
	private void createListHistoryGacha()
	{		
		m_GachaHistory		= StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaHistory;

		GameObject seletedItem;
		string gascha = string.Empty;
		string item = string.Empty;
		string timeDate;
		DateTime time;
		int itemCount = 0;
		for(int i=0; i<(m_GachaHistory.Count); i++){
			// Throws if insert_date does not match the exact pattern. A null provider means the
			// current culture is used.
			time = DateTime.ParseExact(m_GachaHistory[i].insert_date, "yyyy-MM-dd HH:mm:ss", null);
			timeDate = time.ToString("yyyy/MM/dd") + "\n" + time.ToString("HH:mm:ss");
			gascha = m_GachaHistory[i].name + "(" + m_GachaHistory[i].num + "連)\n";			
			for(int j=0; j<m_GachaHistory[i].item.Count; j++){
				seletedItem = ResourceManager.LoadPrefab("Prefabs/UI/HistoryItem");
				
				ApiData.GachaHistoryItem ghi = m_GachaHistory[i].item[j];
				string iconName = PresentBoxList.ItemIconToName((ItemIcon)ghi.obj_kind, ghi.obj_id);
				item = iconName + "x" + ghi.obj_value + " 獲得！";
				
				seletedItem.transform.Find("txtTime").GetComponent<Text>().text = timeDate;
				seletedItem.transform.Find("txtComment").GetComponent<Text>().text = gascha + item;
				// Rows are named by gacha id plus item position, so names stay distinct within one
				// record.
				seletedItem.name = m_GachaHistory[i].gasha_id.ToString() + "_" + j.ToString();
				
				seletedItem.transform.SetParent(m_ScrollViewContent.transform);
				seletedItem.transform.localScale = Vector3.one;

				++itemCount;
				if( m_NumDrawLimit <= itemCount ){
					break;
				}
			}
			if( m_NumDrawLimit <= itemCount ){
				break;
			}
		}

		// The wait overlay is cleared only after the rows are built. On request failure Hide
		// clears it instead.
		UIManager.ConnectionWait(false);

		// The empty message depends on the rows actually built.
		_textEmpty.gameObject.SetActive( itemCount == 0 );
	}

	
	private IEnumerator RequestListHistoryPayment()
	{		
		UIManager.ConnectionWait(true);		

		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListBuyDiamondHistory();
		
		while(StaticMonoBehaviour<UserDataManager>.instance.IsBusy == true){
			yield return new WaitForSeconds(1);
		}
		yield return new WaitForEndOfFrame();

		if(HTTP.PacketSuccession(packetNumber) == false){
			Hide();
			yield break;
		}
		
		createListHistoryPayment();
	}
	
	/// <summary>
	/// One row per record, named by its index. For example, with a limit of 30 and 50 records, the
	/// check stops after i is 29, giving 30 rows.
	/// </summary>
	private void createListHistoryPayment()
	{		
		m_PaymentHistory		= StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListPaymentHistory;

		GameObject seletedItem;
		DateTime time;
		for(int i=0; i<(m_PaymentHistory.Count); i++){
			
			time = DateTime.ParseExact(m_PaymentHistory[i].insert_date, "yyyy-MM-dd HH:mm:ss", null);			
			
			seletedItem = ResourceManager.LoadPrefab("Prefabs/UI/HistoryItem");
			
			seletedItem.transform.Find("txtTime").GetComponent<Text>().text = time.ToString("yyyy/MM/dd") + "\n" + time.ToString("HH:mm:ss");
			seletedItem.transform.Find("txtComment").GetComponent<Text>().text = "タツノコイン" + m_PaymentHistory[i].num + "個を購入";
			seletedItem.name = i.ToString();
			
			seletedItem.transform.SetParent(m_ScrollViewContent.transform);
			seletedItem.transform.localScale = Vector3.one;

			if( m_NumDrawLimit <= i + 1 ){
				break;
			}
		}

		UIManager.ConnectionWait(false);

		// The empty message checks the list length here, unlike the gacha version, which checks
		// rows built.
		_textEmpty.gameObject.SetActive( m_PaymentHistory.Count == 0 );
	}
	
	
	protected override void OnInitialized() {
		if( m_Data == null ){
			Hide();
			return;
		}
	}
	
	public override void Hide()
	{
		UIManager.ConnectionWait(false);
		
		StaticMonoBehaviour<StatusHandler>.instance.RemoveStatus( StatusHandler.STATUS.ALL );
		base.Hide();
	}
	
	public	void OnOK()
	{
		Hide();
	}
	
	/// <summary>
	/// The switch goes through a 0.5 second timer and this popup is hidden straight away, so the
	/// two history popups are not both built at once.
	/// </summary>
	public	void OpenHistory()
	{
		if(m_TypeHistory == TYPE_HISTORY.GACHA) {
			StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.5f, () => { UIManager.ViewHistory( TYPE_HISTORY.PAYMENT ); } );
		}else {
			StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.5f, () => { UIManager.ViewHistory( TYPE_HISTORY.GACHA ); } );
		}
		
		Hide();
	}
}
