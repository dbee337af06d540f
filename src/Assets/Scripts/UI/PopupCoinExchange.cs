/*
 * Lists the coin exchange offers and starts the purchase flow for one of them. Init sets the title
 * and starts a coroutine that sends the list request and polls once a second until the user data
 * manager is idle. On a failed packet the coroutine hides the popup; otherwise it builds one row
 * per offer under the scroll content. Each row's buy button passes its list index to CheckDiamond,
 * which compares the offer's cost with paid plus free diamonds and opens either the confirmation
 * popup or the shortage popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class PopupCoinExchange : UIPopup {

	[SerializeField]
	Text m_lblTitle;
	
	[SerializeField]
	GameObject m_ScrollViewContent;

	/// <summary>
	/// Filled in createListPayment; CheckDiamond and OnBuy index into it, so they rely on the rows
	/// having been built.
	/// </summary>
	List<ApiData.PaymentListCoin> m_ListPaymentCoin;

    public override void Init( Dictionary<string,object> _Data, System.Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
		m_lblTitle.text = "ゴーゴーメダル交換";
		StartCoroutine( RequestListCoin() );
    }

	/**
	 * IAPのリストをGetする
	 */
	IEnumerator RequestListCoin()
	{
		// The wait indicator stays up until createListPayment or Hide clears it.
		UIManager.ConnectionWait( true );

		int packetNumber = UserDataManager.instance.RequestListExchangeCoin();

		while(UserDataManager.instance.IsBusy)
		{
			yield  return new WaitForSeconds(1);
		}

		yield return new WaitForEndOfFrame();

		if(!HTTP.PacketSuccession( packetNumber ) )
		{
			//問題が起きた場合はエラー表示が出てるので、この画面は削除するだけ
			//通信がうまく行ってない場合は抜ける
			Hide();
			yield break;
		}

		createListPayment();
	}

	void createListPayment()
	{
		UIManager.ConnectionWait( false );
		m_ListPaymentCoin		= UserDataManager.instance.Proxy.ListPaymentCoin;

		//割引商品はsale_typeが１で送られてくる
		for (int i = 0; i < m_ListPaymentCoin.Count; i++)
		{
			//リストに項目を追加する
			var _prefab = ResourceManager.LoadPrefab("Prefabs/UI/ListPart_coin");
			_prefab.transform.Find("price/value").GetComponent<NumberManager>().Value = m_ListPaymentCoin[i].coin;
			_prefab.transform.Find("Coins/value").GetComponent<NumberManager>().Value = m_ListPaymentCoin[i].obj_value;
			_prefab.transform.Find("Coins/info").GetComponent<Text>().text = m_ListPaymentCoin[i].info;
			// Assigning the parent directly keeps the world transform, so the scale is reset to
			// one afterwards.
			_prefab.transform.parent = m_ScrollViewContent.transform;
			_prefab.transform.localScale = Vector3.one;
			_prefab.name = m_ListPaymentCoin[i].id.ToString();
			// The for-loop variable is shared across iterations, so the index is copied into a
			// local that each button's lambda captures separately.
			var id = i.ToString();
			_prefab.transform.Find("btnBuy").GetComponent<EffectButton>().onClickWhenEffectOver.AddListener(() => { CheckDiamond(id); });
			// The sale icon is shown only when sale_type is 1 and the row prefab has a
			// Coins/iconSale child.
			if(m_ListPaymentCoin[i].sale_type > 0 && m_ListPaymentCoin[i].sale_type == 1 && _prefab.transform.Find("Coins/iconSale")!= null
				&& _prefab.transform.Find("Coins/iconSale"))
			{
				_prefab.transform.Find("Coins/iconSale").gameObject.SetActive(true);
			}
		}

	}

	protected override void OnInitialized()
	{
		if( m_Data == null )
		{
			Hide();
			return;
		}

		StatusHandler.instance.CloneStatus(StatusHandler.STATUS.Coin, -1);
		StatusHandler.instance.CloneStatus(StatusHandler.STATUS.Diamond, -1);
	}

	public override void Hide ()
	{
		UIManager.ConnectionWait( false );
		// Clears all statuses, including the Coin and Diamond ones cloned in OnInitialized.
		StatusHandler.instance.RemoveStatus(StatusHandler.STATUS.ALL);
		base.Hide();
	}

	public void OnOK()
	{
		Hide();
	}

	/**
	 * ダイヤモンド所持数チェック
	 */
	public void CheckDiamond(string id) {
		Debug.Log("-------------------------------------------------- PopupCoinExchange.CheckDiamond(id : " + id + ")");
		Debug.Log("---------- now have diamond : " + (UserDataManager.instance.Proxy.UserInfoData.diamond + UserDataManager.instance.Proxy.UserInfoData.free_diamond) + " / need : " + m_ListPaymentCoin[int.Parse(id)].coin);

		// The id is the row index as text. If an offer costs 50 and the user has 30 paid and 15
		// free diamonds, 50 > 45 and NotEnoughDiamond runs; with 20 free diamonds, 50 <= 50 and
		// the offer's own id goes to OnBuy.
		if(m_ListPaymentCoin[int.Parse(id)].coin <= (UserDataManager.instance.Proxy.UserInfoData.diamond + UserDataManager.instance.Proxy.UserInfoData.free_diamond))
		{
			OnBuy(m_ListPaymentCoin[int.Parse(id)].id.ToString());
		}
		else
		{
			NotEnoughDiamond();
		}
	}

	/**
	 * 表示
	 */
	public void OnBuy(string id)
	{
		Debug.Log("-------------------------------------------------- PopupCoinExchange.OnBuy(id : " + id + ")");
		Dictionary<string, object> Data		= new Dictionary<string, object>();
		Data["id"]							= id.ToString();
		// The scan has no break, so with repeated ids the last match sets price and num_get; with
		// no match only id is sent.
		for(int i = 0; i < m_ListPaymentCoin.Count; i++)
		{
			if(m_ListPaymentCoin[i].id == int.Parse(id))
			{
				Data["price"] = m_ListPaymentCoin[i].coin;
				Data["num_get"] = m_ListPaymentCoin[i].obj_value;
			}
		}
		UIManager.ShowPopup("PopupCoinExchange_Confirmation", Data);
	}

	/**
	 * 表示
	 */
	public void NotEnoughDiamond()
	{
		Debug.Log("-------------------------------------------------- PopupCoinExchange.NotEnoughDiamond()");
		Dictionary<string, object> Data		= new Dictionary<string, object>();
		UIManager.ShowPopup("PopupShortageDiamond", Data, (data) => {

			// A null result or a missing confirm key does nothing.
			if( data != null && ((Dictionary<string, object>)data).ContainsKey("confirm") ) {

				bool Confirm	= (bool)((Dictionary<string, object>)data)["confirm"];

				//タイミングが悪いと面倒なことになるらいしので時間を開けて表示させる
				if( Confirm == true )
				{
					// Invoke looks the method up by name at runtime, so renaming
					// OpenMenuBuyDiamond would not be caught at compile time.
					this.Invoke( "OpenMenuBuyDiamond", 0.5f );
				}
			}
		});
	}

	public void OpenMenuBuyDiamond(){
		UIManager.OpenMenuBuyDiamond( null );
	}
}
