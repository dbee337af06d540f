/*
 * Confirms an exchange of diamonds for coins, showing the price and coin amount taken from the
 * "price" and "num_get" data keys. OnYES runs ExecBuy, which disables both buttons, records coin
 * and diamond totals, and sends the exchange for the stored payment id. A failed request
 * re-enables the buttons. On success it refetches user info until that succeeds, updates the
 * header, hides the listed objects and shows m_Result with the before and after values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupCoinExchangeConfirm : UIPopup {

	[SerializeField]
	NumberManager m_Price;
	
	[SerializeField]
	NumberManager m_Coin;

	[SerializeField]
	EffectButton	m_BtnYes;

	[SerializeField]
	EffectButton	m_BtnNo;

	public GameObject[]	m_HideObjectsOnSuccess;
	public CoinResult	m_Result;
	private string		payment_id;

    public override void Init( Dictionary<string,object> _Data, System.Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
		payment_id = _Data["id"].ToString();
		// int.Parse throws if the value's text is not an integer.
		m_Price.Value = int.Parse(_Data["price"].ToString());
		m_Coin.Value = int.Parse(_Data["num_get"].ToString());
    }

	protected override void OnInitialized()
	{
		// Closes the popup straight away when no data was passed.
		if( m_Data == null )
		{
			Hide();
			return;
		}
	}

	public void OnOK()
	{
		Hide();
	}
	
	public void OnYES()
	{
		StartCoroutine( ExecBuy() );
	}
	
	public void OnNO()
	{
		Hide();
	}

	IEnumerator ExecBuy()
	{
		// Both buttons stay off while the request runs, so a second exchange cannot be sent.
		m_BtnYes.enabled = false;
		m_BtnNo.enabled = false;

		//-- 事前所持数チェック用.
		ApiData.UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;
		// Paid and free diamonds are summed so the result shows the combined change.
		int diamondBefore = userInfo.diamond + userInfo.free_diamond;
		int coinBefore = userInfo.coin;

		Debug.Log("-------------------------------------------------- PopupCoinExchangeConfirm.ExecBuy() --- payment_id : " + payment_id);

		int packetNumber = UserDataManager.instance.RequestExecExchangeByDiamond( payment_id );

		while(UserDataManager.instance.IsBusy)
		{
			yield  return null;
		}

		if(!HTTP.PacketSuccession( packetNumber ) )
		{
			m_BtnYes.enabled = true;
			m_BtnNo.enabled = true;
			yield break;
		}

		//---------- ここまで処理を巻き戻してから先へ進む ----------
		HTTPPacket packet = UserDataManager.instance.FetchUserInfo();
		// Keeps re-requesting user info until one request succeeds, checking the busy state once a
		// second.
		while( packet.isSucceeded == false ) {
			while( packet.isBusy ) {
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForEndOfFrame();

			// 強制終了時も何かを終了
			if( packet.isForced==true) {
				// A forced packet ends the coroutine with no result shown and the buttons left
				// disabled.
				yield break;
			}
			
			//---------- status_userで失敗したら、使用できなくなるがもう一度status_userを呼ぶ ----------
			if( packet.isSucceeded == false ) {
				packet = UserDataManager.instance.FetchUserInfo();
			}
		}
		//---------- ここまで処理を巻き戻してから先へ進む ----------

		// ヘッダーの更新
		UIManager.UpdateHeaderMenu();

        // 表示の整理.

		if( m_HideObjectsOnSuccess != null ) {
			foreach( GameObject obj in m_HideObjectsOnSuccess ) {
				obj.SetActive( false );
			}
		}
		
		// Read again after the refetch so the after values come from the server's updated data.
		userInfo = UserDataManager.instance.Proxy.UserInfoData;
		int diamondAfter = userInfo.diamond + userInfo.free_diamond;
		int coinAfter = userInfo.coin;

        // コインの増減結果を表示.
        Dictionary<string,object> dict = new Dictionary<string,object>();
		// m_Result receives these four keys through its Init.
		dict["Before"] = coinBefore;
		dict["After"] = coinAfter;
		dict["BeforeDia"] = diamondBefore;
		dict["AfterDia"] = diamondAfter;
		m_Result.Init( dict, null );
		m_Result.gameObject.SetActive( true );
	}
}
