/*
 * Confirms spending 20 diamonds to restore hearts, then shows the heart and diamond totals from
 * before and after. OnYES opens the shortage popup if paid plus free diamonds fall short;
 * otherwise ExecBuy sends the recovery request, refetches user info and passes both snapshots to
 * m_Result. An "isQuest" key in Init's data skips the purchase and shows the caller's values at
 * once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupHeartExchangeConfirm : UIPopup {
	[SerializeField] private NumberManager	m_Price;
	[SerializeField] private NumberManager	m_Heart;

	[SerializeField] private EffectButton	m_BtnYes;
	[SerializeField] private EffectButton	m_BtnNo;

#region Gacha, Quest add
	public GameObject[]	m_HideObjectsOnSuccess;
	public HeartResult	m_Result;
#endregion
	
	public override void Init( Dictionary<string, object> _Data, Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );
		
		m_Price.Value	= 20;
		// Only the key's presence matters; its value is never read.
		if( _Data != null && _Data.ContainsKey( "isQuest" ) ){
			ShowQuestResult();
		}
	}
	
	protected override void OnInitialized()
	{
		if( m_Data == null ){
			Hide();
			return;
		}
	}


	public	void OnOK()
	{
		Hide();
	}
	public	void OnYES()
	{
		ApiData.UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		// Paid and free diamonds count together; e.g. 15 + 3 = 18 is below 20, so the shortage
		// popup opens instead of buying.
		int diamond = userInfo.diamond + userInfo.free_diamond;
		
		if(diamond < 20){
			var param = new Dictionary<string, object>();
			UIManager.ShowPopup("PopupShortageDiamond", param, (data) => {
				if( data != null ){
					// The diamond shop opens only when the returned dictionary holds "confirm" set
					// to true.
					if(((Dictionary<string, object>)data).ContainsKey("confirm") && (bool)((Dictionary<string, object>)data)["confirm"] == true) {
						UIManager.OpenMenuBuyDiamond();
					}
				}
			});
			// This popup closes at once, without waiting for the shortage popup's callback.
			Hide();
			return;
		}
	
		StartCoroutine( ExecBuy() );
	}	
	public	void OnNO()
	{
		Hide();
	}
	
#region Gacha, Quest add
	private	void ShowQuestResult()
	{
		Dictionary<string, object>	dict	= new Dictionary<string, object>();
		dict["Before"]		= m_Data["Before"];
		dict["After"]		= m_Data["After"];
		dict["BeforeDia"]	= m_Data["BeforeDia"];
		dict["AfterDia"]	= m_Data["AfterDia"];
		m_Result.Init( dict, null );
		m_Result.gameObject.SetActive( true );
		if( m_HideObjectsOnSuccess != null ){
			foreach( GameObject g in m_HideObjectsOnSuccess ){
				g.SetActive( false );
			}
		}
		// The sound plays only while ext_heart is below 99.
		if( StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.ext_heart < 99 ){
			AudioManager.PlayEffect( AudioConstants.SE( SE.SE28_QUEST_HEEL ), 1.0f, 128 );
		}
	}
#endregion	
	
	private	IEnumerator	ExecBuy()
	{
		// Both buttons stay disabled during the requests and are re-enabled only if the recovery
		// request fails.
		m_BtnYes.enabled	= false;
		m_BtnNo.enabled		= false;
		
		ApiData.UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		// Totals are captured before the request so the result can show the change.
		int diamondBefore	= userInfo.diamond + userInfo.free_diamond;
		int heartBefore		= userInfo.heart + userInfo.ext_heart;
		
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestUserRecovery();
		
		while( StaticMonoBehaviour<UserDataManager>.instance.IsBusy == true )
		{
			yield return null;
		}
		
		if( HTTP.PacketSuccession( packetNumber ) == false ){
			m_BtnYes.enabled	= true;
			m_BtnNo.enabled		= true;
			yield break;
		}
		
		HTTPPacket packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
		
		// Retries the fetch until it succeeds, polling a busy packet once per second; a forced
		// packet ends the coroutine without showing a result.
		while( !packet.isSucceeded )
		{
			while(packet.isBusy)yield return new WaitForSeconds(1);
			yield return new WaitForEndOfFrame();
			if( packet.isForced == true )yield break;
			if( !packet.isSucceeded ){
				packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
			}
		}

		UIManager.UpdateHeaderMenu();
	
		
#region Gacha, Quest add
		if( m_HideObjectsOnSuccess != null ){
			foreach( GameObject g in m_HideObjectsOnSuccess ){
				g.SetActive( false );
			}
		}
#endregion
		
		// Rereads user info so the after totals come from the refetched data.
		userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		int diamondAfter	= userInfo.diamond + userInfo.free_diamond;
		int heartAfter		= userInfo.heart + userInfo.ext_heart;
		Debug.Log("********** diamondAfter : " + diamondAfter + " / heartAfter : " + heartAfter);
		
		Dictionary<string, object>	dict	= new Dictionary<string, object>();
		dict["Before"]		= heartBefore;
		dict["After"]		= heartAfter;
		dict["BeforeDia"]	= diamondBefore;
		dict["AfterDia"]	= diamondAfter;
		m_Result.Init( dict, null );
		m_Result.gameObject.SetActive( true );
		if( StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.ext_heart < 99 ){
			AudioManager.PlayEffect( AudioConstants.SE( SE.SE28_QUEST_HEEL ), 1.0f, 128 );
		}
	}
}
