/*
 * Shows a popup listing the heart packs that can be bought with diamonds, loaded from the server,
 * and sends a purchase to a confirmation popup or a shortage popup. Init starts a coroutine that
 * requests the list, waits for the data manager to go idle, then builds one row per pack from the
 * proxy's list. Each row's buy button calls CheckDiamond with the row's list index, which compares
 * the price with the player's paid plus free diamonds. OnBuy then switches to the pack's server id
 * to fill the confirmation data. The Heart and Diamond statuses cloned in OnInitialized stay until
 * Hide removes every status.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupHeartsExchange : UIPopup {
	
	[SerializeField] private Text m_lblTitle;
	[SerializeField] private GameObject m_ScrollViewContent;
	
	/// <summary>
	/// Filled by createListPayment; CheckDiamond and OnBuy read it, so both are only usable after
	/// the list has loaded.
	/// </summary>
	private	List<ApiData.PaymentListHeart>	m_ListPaymentHeart;
	
	public override void Init( System.Collections.Generic.Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
		m_lblTitle.text = "スタミナ回復";
		StartCoroutine( RequestListCoin() );
	}
	
	/// <summary>
	/// The data manager is polled once per second until it is no longer busy, then one more frame
	/// passes before the packet result is checked. On failure Hide also clears the connection-wait
	/// overlay, which is otherwise cleared at the start of createListPayment.
	/// </summary>
	private IEnumerator RequestListCoin()
	{		
		UIManager.ConnectionWait(true);		

		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListExchangeHeart();
		
		while(StaticMonoBehaviour<UserDataManager>.instance.IsBusy == true){
			yield return new WaitForSeconds(1);
		}
		yield return new WaitForEndOfFrame();

		if(HTTP.PacketSuccession(packetNumber) == false){
			Hide();
			yield break;
		}
		
		createListPayment();
	}
	
	private void createListPayment()
	{
		UIManager.ConnectionWait(false);
		
		// An empty list builds no rows and leaves the scroll content as it is.
		m_ListPaymentHeart		= StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListPaymentHeart;
		
		for(int i=0; i<(m_ListPaymentHeart.Count); i++){
			GameObject seletedItem = ResourceManager.LoadPrefab("Prefabs/UI/ListPart_Hearts");
			seletedItem.transform.Find("price/value").GetComponent<NumberManager>().Value	= m_ListPaymentHeart[i].coin;
			seletedItem.transform.Find("Hearts/value").GetComponent<NumberManager>().Value	= m_ListPaymentHeart[i].obj_value;
			seletedItem.transform.Find("Hearts/info").GetComponent<Text>().text 			= m_ListPaymentHeart[i].info;
			seletedItem.transform.parent	= m_ScrollViewContent.transform;
			seletedItem.transform.localScale = Vector3.one;
			// The row is named by the pack's server id, while its button below is keyed by list
			// index.
			seletedItem.name				= m_ListPaymentHeart[i].id.ToString();

			// A copy is made in each iteration because a C# for loop shares one i across
			// iterations, so a lambda that captured i would see the final count and not this row's
			// index.
			string	id				= i.ToString();
	
			seletedItem.transform.Find("btnBuy").GetComponent<EffectButton>().onClickWhenEffectOver.AddListener( () => { CheckDiamond(id);} );
			// Only sale_type 1 turns on the sale icon, and only when the row prefab has that
			// child.
			if(m_ListPaymentHeart[i].sale_type > 0 && m_ListPaymentHeart[i].sale_type == 1){
				if(seletedItem.transform.Find("Hearts/iconSale") != null && seletedItem.transform.Find("Hearts/iconSale")){
					seletedItem.transform.Find("Hearts/iconSale").gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// With no data the popup closes at once; otherwise the heart and diamond statuses are cloned
	/// for display while it is open.
	/// </summary>
	protected override void OnInitialized() {
		if( m_Data == null ){
			Hide();
			return;
		}
		StaticMonoBehaviour<StatusHandler>.instance.CloneStatus( StatusHandler.STATUS.Heart );
		StaticMonoBehaviour<StatusHandler>.instance.CloneStatus( StatusHandler.STATUS.Diamond );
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
	/// The id is a list index as text. For example, with coin 10, diamond 3 and free_diamond 8, the
	/// sum 11 is at least 10, so the purchase goes to OnBuy; with coin 12 it goes to
	/// NotEnoughDiamond.
	/// </summary>
	public	void CheckDiamond(string id)
	{
		Debug.Log("-------------------------------------------------- PopupHeartsExchange.CheckDiamond(id : " + id + ")");
		Debug.Log("---------- now have diamond : " + (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.diamond + StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.free_diamond) + " / need : " + m_ListPaymentHeart[int.Parse(id)].coin);
		
		if( (m_ListPaymentHeart[int.Parse(id)].coin <= (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.diamond + StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.free_diamond)) )
		{
			OnBuy(m_ListPaymentHeart[int.Parse(id)].id.ToString());
		}else {
			NotEnoughDiamond();
		}
	}
	
	/// <summary>
	/// The id here is the pack's server id, not a list index, so the loop matches on id to find the
	/// price and the amount received. If no pack matches, the confirmation data holds only "id".
	/// </summary>
	public	void OnBuy(string id)
	{
		Debug.Log( "-------------------------------------------------- PopupHeartExchange.OnBuy(id : " + id + ")" );
		
		Dictionary<string, object> data = new Dictionary<string,object>();
		data["id"] = id.ToString();
		for(int i = 0; i < m_ListPaymentHeart.Count; ++i ){
			if(m_ListPaymentHeart[i].id == int.Parse(id)){
				data["price"] = m_ListPaymentHeart[i].coin;
				data["num_get"] = m_ListPaymentHeart[i].obj_value;
			}
		}
		
		UIManager.ShowPopup( "PopupHeartsExchange_Confirmation", data,  null );
	}
	
	public	void NotEnoughDiamond()
	{
		Debug.Log( "-------------------------------------------------- PopupCoinExchange.NotEnoughDiamond()" );
		
		Dictionary<string, object> data = new Dictionary<string,object>();
		// The shortage popup returns a dictionary. Only a "confirm" entry of true opens the
		// diamond shop, after a 0.5 second delay.
		UIManager.ShowPopup( "PopupShortageDiamond", data,  (object pData) => {
			if( pData != null ) {
				if( ((Dictionary<string, object>)pData).ContainsKey( "confirm" ) && (bool)((Dictionary<string, object>)pData)[ "confirm" ] == true ) {
					// Invoke looks the method up by its string name, so renaming
					// OpenMenuBuyDiamond stops this call without any compile error.
					Invoke("OpenMenuBuyDiamond", 0.5f);
				}
			}
		} );
	}
	
	public	void OpenMenuBuyDiamond()
	{
		UIManager.OpenMenuBuyDiamond();
	}
}
